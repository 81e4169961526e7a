/*
 * Shows a small non-negative number, with an optional sign, as a row of digit planes. Init
 * instantiates the planes as children spaced along x and stores their count. The other methods
 * loop over that count, so Init has to run first. SetTextFromNumber then enables, moves and sets
 * the planes each time it is called.
 */
using UnityEngine;

public class RN_TextTextureManager : MonoBehaviour 
{
    public RN_NumberPlane[] numberPlanes;

    private int     digitsMax;

    private float diffBetweenDigits;

	// Use this for initialization
	void Start () 
    {
	}

    public void Hide()
    {
        for (int i = 0; i < digitsMax; i++)
        {
            numberPlanes[i].renderer.enabled = false;
        }
    }

    public void SetColor(Color c)
    {
        for (int i = 0; i < digitsMax; i++)
        {
            numberPlanes[i].renderer.material.color = c;
        }
    }

    public void Init(RN_NumberPlane numberPlanePrefab, int _digits, float _diffBetweenDigits)
    {
        digitsMax = _digits;
        diffBetweenDigits = _diffBetweenDigits;
        int i;
        // Every plane gets the same rotation here; placement for each number happens later in
        // SetTextFromNumber.
        Quaternion rotationX90Y180 = Quaternion.Euler(90, 180, 0);
        Vector3 vSum = new Vector3(0, 0, 0);
        numberPlanes = new RN_NumberPlane[digitsMax];
        for (i = 0; i < digitsMax; i++)
        {
            vSum.x = diffBetweenDigits * i;
            numberPlanes[i] = Instantiate(numberPlanePrefab, transform.position + vSum, rotationX90Y180) as RN_NumberPlane;
            numberPlanes[i].transform.parent = gameObject.transform;
        }
    }

    /// <summary>
    /// Shows up to three digits, units first, and the sign after them, so Init must have created
    /// enough planes (four for a three-digit number with its sign).
    /// </summary>
    public void SetTextFromNumber(int number, bool bIsWithPlusOrMinus, bool bIsNegative = false, bool bShowZero = false)
    {
        Vector3 diff = new Vector3(0, 0, 0);
        Vector3 newPos = new Vector3(0, 0, 0);
        int i;
        int planesNeeded = 1;
        float offset;

        if (bIsNegative)
        {
            number = Mathf.Abs(number);
        }

        // Zero hides every plane unless bShowZero asks for it to be shown as a single 0.
        if (number == 0 && !bShowZero)
        {
            Hide();
            return;
        }

        // Only three digits are drawn, so 1234 shows as 234.
        if (number >= 100)
        {
            planesNeeded = 3;
        }
        else if (number >= 10)
        {
            planesNeeded = 2;
        }
        else
        {
            planesNeeded = 1;
        }

        if (bIsWithPlusOrMinus)
        {
            planesNeeded++;
        }

        float totalWidth = planesNeeded * diffBetweenDigits;
        for (i = 0; i < planesNeeded; i++)
        {
            numberPlanes[i].renderer.enabled = true;
            // Subtracting the offset puts plane 0 furthest right. Example with spacing 1 and a
            // signed 42: three planes, offsets -1.5, -0.5 and 0.5, so the target x is position +
            // 1.5, + 0.5 and - 0.5 for the units, the tens and the sign.
            offset = -(totalWidth / 2) + i * diffBetweenDigits;
            newPos = transform.position;
            newPos.x = newPos.x - offset;
            diff = newPos - numberPlanes[i].transform.position;
            // Zeroing z keeps each plane's depth, so only x and y are moved.
            diff.z = 0;
            numberPlanes[i].transform.Translate(-(diff));
        }

        for (i = planesNeeded; i < digitsMax; i++)
        {
            numberPlanes[i].renderer.enabled = false;
        }
        numberPlanes[0].SetDigit(number % 10);
        if (number >= 10)
        {
            numberPlanes[1].SetDigit((number / 10) % 10);
        }
        if (number >= 100)
        {
            numberPlanes[2].SetDigit((number / 100) % 10);
        }
        if (bIsWithPlusOrMinus)
        {
            // The sign slot sits just past the highest digit and gets value 10 when not negative
            // and 11 when negative.
            numberPlanes[planesNeeded - 1].SetDigit(!bIsNegative ? 10 : 11);
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
	}
}
