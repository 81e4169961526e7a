/*
 * Swaps the main texture of this object's material to one of three textures chosen by level
 * number; any level other than 1, 2 or 3 leaves the current texture in place.
 */
using UnityEngine;

public class RN_StarsTexturePlane : MonoBehaviour 
{
    public Texture level1;
    public Texture level2;
    public Texture level3;

	// Use this for initialization
	void Start () 
    {
	
	}

    public void SetTextureByLevel(int level)
    {
        switch (level)
        {
            case 1:
                renderer.material.SetTexture("_MainTex", level1);
                break;
            case 2:
                renderer.material.SetTexture("_MainTex", level2);
                break;
            case 3:
                renderer.material.SetTexture("_MainTex", level3);
                break;
        }
    }

	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
