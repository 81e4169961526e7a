/*
 * Builds opaque colours from 0–255 channels or one grey brightness; alpha is always 1.
 */
using UnityEngine;

public static class RN_Common
{
    public static Color ColorFrom255(int r, int g, int b)
    {
        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }

    public static Color ColorFromBrightness(float f)
    {
        return new Color(f, f, f, 1f);
    }
}
