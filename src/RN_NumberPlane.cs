using UnityEngine;

/* This script modifies the shader of number planes */

public class RN_NumberPlane : MonoBehaviour
{
	public Texture[] digitTextures;
	
	public int currentDigit = 0;
	
	public float diffBetweenNumbers;
	
	// Use this for initialization
	void Start()
	{
	}
	
	/* Set the digit to be displayed */
	public void SetDigit(int digit)
	{
		// Accepts 0 to 12, so digitTextures must hold at least 13 textures; other values are
		// logged and ignored, leaving the old texture.
		if (digit < 0 || digit > 12)
		{
			print("It tried to print " + digit);
			return;
		}
		
		currentDigit = digit;
		// Accessing renderer.material gives this object its own material instance, so other planes
		// are not changed.
		gameObject.renderer.material.SetTexture("_MainTex", digitTextures[digit]);
	}
	
	void Update()
	{
	}
}
