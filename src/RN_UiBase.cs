/*
 * Helpers for GUI screens laid out for a 1024×768 reference: sizes are scaled to the real screen,
 * and the buttons wrap GUI.Button, which returns true on the frame the button is clicked.
 */
using UnityEngine;

public class RN_UiBase : MonoBehaviour 
{
    protected const float DEFAULT_WIDTH = 1024.0f;
    protected const float DEFAULT_HEIGHT = 768.0f;

    protected bool Button(GUIStyle gs, Rect rect, RN_Dizgi dizgi)
    {
        return Button(gs, rect, dizgi.s);
    }

    protected bool Button(GUIStyle gs, Rect rect, string str)
    {
        return GUI.Button(rect, str, gs);
    }

    protected Rect ScreenBackgroundRect(bool bIsPretty = false)
    {
        float fX = 0;
        if (bIsPretty)
        {
            // The width is scaled by the height ratio to keep the aspect; on 1920×1080 it becomes
            // 1440, and this centres it at x 240.
            fX = (Screen.width - ScaleHeight(DEFAULT_WIDTH)) / 2;
        }

        return new Rect (fX, 0, ScaleHeight(DEFAULT_WIDTH), Screen.height);
    }

    protected bool IsGameEnglish()
    {
        return RN_Language.language == RN_Language.Language.ENGLISH;
    }

    public float ScaleWidth (float x_for_defaultWidth, bool bKeepAspectRatio = false)
    {
        // Keeping the aspect ratio scales a horizontal value by the height ratio, as vertical
        // values are.
        if (bKeepAspectRatio)
        {
            return ScaleHeight(x_for_defaultWidth);
        }

        return x_for_defaultWidth * Screen.width / DEFAULT_WIDTH;
    }

    public float ScaleHeight (float y_for_defaultHeight)
    {
        return y_for_defaultHeight * Screen.height / DEFAULT_HEIGHT;
    }
    public float X(float x, bool bKeepAspectRatio = false) { return ScaleWidth(x, bKeepAspectRatio); }
    public float Y(float y) { return ScaleHeight(y); }
	// Use this for initialization
	void Start () 
	{	
	}

    // Update is called once per frame
	void Update () 
	{
	}
}
