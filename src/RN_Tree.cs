/*
 * Places a tree on a hex tile found along +z, gives it a random z rotation, and shows or hides it;
 * after HideAndNeverShowAgain, Show does nothing.
 */
using UnityEngine;

public class RN_Tree : MonoBehaviour {
	public RN_GameManager gm;
	bool bNeverShowAgain=false;
	public void HideAndNeverShowAgain()
	{
		bNeverShowAgain = true;
		Hide();
	}
	public bool SetHeightAccordingToHexagons()
	{
		// Casts up to 10 units along +z. The first hit in the returned array whose name contains
		// HexUnit sets only z; false means no hit matched.
		Ray ray = new Ray(transform.position, new Vector3(0,0,10));
		RaycastHit[] allHits = Physics.RaycastAll(ray, 10f);
		foreach (RaycastHit hit in allHits)
		{
			if (!hit.transform.name.Contains("HexUnit"))
				continue;
			Vector3 pos = transform.position;
			pos.z = hit.point.z;
			transform.position = pos;
			return true;
		}

		return false;
	}
	public void RandomizeRotation()
	{
		Quaternion q = transform.rotation;
		Vector3 euls = q.eulerAngles;
		euls.z = Random.Range(0f, 360f);
		transform.rotation = Quaternion.Euler(euls);
	}
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
	public void Show()
	{
		if (bNeverShowAgain)
			return;

		gameObject.SetActive(true);
	}
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
