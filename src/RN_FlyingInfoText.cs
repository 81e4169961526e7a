using UnityEngine;

/// <summary>
/// Shows a signed troop change over the hex, rising for a moment before it hides.
/// </summary>
public class RN_FlyingInfoText : MonoBehaviour
{
    // Three digits and a sign.
    const int NUMBER_DIGITS = 4;
    const float DIGIT_SPACING = 0.6f;
    const float SHOW_TIME = 1.5f;
    const float RISE_SPEED = 1.0f;

    public RN_TextTextureManager textTextureManager;
    public RN_NumberPlane numberPlanePrefab;

    Vector3 vStartPosition;
    float fTimeLeft;

    // RN_HexUnit.Init calls this once the hex is placed.
    public void Init()
    {
        vStartPosition = transform.position;
        textTextureManager.Init(numberPlanePrefab, NUMBER_DIGITS, DIGIT_SPACING);
        textTextureManager.Hide();
    }

    public void Activate(int delta)
    {
        if (delta == 0) return;

        transform.position = vStartPosition;
        textTextureManager.SetTextFromNumber(delta, true, delta < 0);
        fTimeLeft = SHOW_TIME;
    }

    void Update()
    {
        if (fTimeLeft <= 0) return;

        fTimeLeft -= Time.deltaTime;
        transform.position += new Vector3(0, RISE_SPEED * Time.deltaTime, 0);
        if (fTimeLeft <= 0) textTextureManager.Hide();
    }
}
