using UnityEngine;

public class RN_ParticleSystem : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		if (!particleSystem.IsAlive())
		{
			// Called again on every frame until the object is gone; the 2 second delay lets the
			// last frame finish before removal.
			Destroy(gameObject, 2);
		}
	}
}
