/*
 * Computes a pulsing brightness each frame from inspector settings and exposes it as a value or a
 * colour for other objects to read; it applies nothing itself.
 */
using UnityEngine;

public class RN_ShiningEffectScript : MonoBehaviour 
{
    public float TIME_COFACTOR = 4.0f;
    public float MIN_BRIGHTNESS = 0.85f;

    private float fElapsedTime;
    private float fWaveLength;
    private float fMinBrightnessPlusWaveLength;
    private float fBrightness;

	// Use this for initialization
	void Start () 
    {
        fElapsedTime                = 0.0f;
        // Wave length and centre are fixed here, so later changes to MIN_BRIGHTNESS don't apply;
        // with 0.85 the value swings 0.925 ± 0.075, from 0.85 to 1.0.
        fWaveLength                 = (1.0f - MIN_BRIGHTNESS) / 2;
        fMinBrightnessPlusWaveLength= MIN_BRIGHTNESS + fWaveLength;
        fBrightness                 = MIN_BRIGHTNESS;
	}

    private float CalculateBrightness()
    {
        return fMinBrightnessPlusWaveLength + fWaveLength * Mathf.Cos(fElapsedTime * TIME_COFACTOR);
    }

    public Color CurrentColor()
    {
        return RN_Common.ColorFromBrightness(fBrightness);
    }

    public float CurrentBrightness()
    {
        return fBrightness;
    }

	
	// Update is called once per frame
	void Update () 
    {
        fBrightness = CalculateBrightness();
        fElapsedTime += Time.deltaTime;
	}
}
