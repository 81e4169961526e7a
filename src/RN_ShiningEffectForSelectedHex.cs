/*
 * Pulses the brightness of up to two selected hex units, a source and a destination, between 0.75
 * and 1.0. The select methods store an id and a unit, and -1 marks an empty slot. Update drives
 * both units with the same cosine value, so they pulse in step. The deselect methods reset a
 * selected unit to full brightness 1 before clearing its id.
 */
using UnityEngine;

public class RN_ShiningEffectForSelectedHex : MonoBehaviour 
{
    private const float TIME_COFACTOR = 6.0f;
    private const float MIN_BRIGHTNESS = 0.75f;

    private int dstID;
    private int srcID;

    private RN_HexUnit hexDst;
    private RN_HexUnit hexSrc;

    private float fElapsedTime;
    private float fWaveLength;
    private float fMinBrightnessPlusWaveLength;
    private float fBrightness;

	// Use this for initialization
	void Start () 
    {
        srcID = -1;
        dstID = -1;
        DeselectDst();
        DeselectSrc();

        fElapsedTime                = 0.0f;
        fWaveLength                 = 0.125f;
        // The centre of the wave is 0.75 + 0.125 = 0.875, so brightness swings 0.875 ± 0.125, from
        // 0.75 to 1.0.
        fMinBrightnessPlusWaveLength= MIN_BRIGHTNESS + fWaveLength;
        fBrightness                 = 0.0f;
    }

    public void SelectSrc(int _srcID, RN_HexUnit _hexSrc)
    {
        srcID = _srcID;
        hexSrc = _hexSrc;
    }

    public void SelectDst(int _dstID, RN_HexUnit _hexDst)
    {
        dstID = _dstID;
        hexDst = _hexDst;
    }

    public void DeselectSrc()
    {
        if (srcID != -1)
        {
            hexSrc.SetBrightness(1);
        }
        srcID = -1;
    }

    public void DeselectDst()
    {
        if (dstID != -1)
        {
            hexDst.SetBrightness(1);
        }
        dstID = -1;
    }

    private float CalculateBrightness()
    {
        // With factor 6, one full pulse takes 2π/6, about 1.05 seconds; at zero elapsed time cos
        // is 1, giving 1.0.
        return fMinBrightnessPlusWaveLength + fWaveLength * Mathf.Cos(fElapsedTime * TIME_COFACTOR);
    }

	// Update is called once per frame
	void Update () 
    {
        if (srcID == -1 && dstID == -1)
        {
            return;
        }

        fBrightness = CalculateBrightness();
        fElapsedTime += Time.deltaTime;

        if (srcID != -1)
        {
            hexSrc.SetBrightness(fBrightness);
        }
        if (dstID != -1)
        {
            hexDst.SetBrightness(fBrightness);
        }
	}
}
