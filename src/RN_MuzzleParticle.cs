/*
 * Spawns muzzle-flash prefabs at this object's pose, either on demand or on a per-frame timer; the
 * last prefab is kept for the big flash.
 */
using UnityEngine;

public class RN_MuzzleParticle : MonoBehaviour {

	private Transform muzzleFlash;
	public Transform[] muzzleFlashPrefabs;
	private int latestMuzzleID;

	bool bAutomaticFire = false;
	float fAutomaticFireRate = 0.02f;
	float fCounter = 0;

	private int RandomMuzzleID()
	{
		// Integer Random.Range excludes its max, so with 4 prefabs this picks 0 to 2.
		int ranID = Random.Range(0, muzzleFlashPrefabs.Length-1);
		// Rerolls repeats only when two or more pooled choices exist.
		while( ranID == latestMuzzleID && muzzleFlashPrefabs.Length > 2)
		{
			ranID = Random.Range(0, muzzleFlashPrefabs.Length-1);
		}
		latestMuzzleID = ranID;
		return ranID;
	}

	public void Show()
	{
         
	}

    public void Hide()
    {

    }

    public void SetPosition( Vector3 pos ) {
        this.transform.position = pos;
    }

    public void SetRotation( Quaternion rot ) {
        this.transform.rotation = rot;
    }

	public void Shoot()
    {
        Instantiate(muzzleFlashPrefabs[RandomMuzzleID()], this.transform.position, this.transform.rotation);
    }


	public void ShootBigParticle()
	{
		Instantiate(muzzleFlashPrefabs[muzzleFlashPrefabs.Length-1], this.transform.position, this.transform.rotation);
	}



	// Use this for initialization
	void Start () 
	{
	}

	public void StartAutomaticFire()
	{
		bAutomaticFire = true;
		fCounter = 0.0f;
	}

	public void StopAutomaticFire()
	{
		bAutomaticFire = false;
	}

	// Update is called once per frame
	void Update () {

		if (bAutomaticFire) {
			//Spawn muzzle flashes 
			fCounter += Time.deltaTime;
			// At 60 fps the counter passes 0.02 on every second frame; resetting to zero drops the
			// excess.
			if (fCounter > fAutomaticFireRate) {
				Shoot();
				fCounter = 0;
			}
		}
	}

	}
