using UnityEngine;

/// <summary>
/// A tutorial balloon drawn through the HUD; boxes can be chained so closing one opens the next
/// through the manager.
/// </summary>
public class RN_MessageBox : MonoBehaviour
{
	private const float MIN_TIME_IT_WILL_STAY = 1.0f;
	
	private RN_HUD hud;
	private RN_MessageBoxManager mbManager;
	
	int iNextMbId = -1;
	
	private bool bIsVisible;
	private bool bIsDisplayedYet;
	private bool bIsBackgroundDarkened;
	
	public string textEng;
	public string textTr;
	
	private Texture texGrayOutBackground;
	private Texture texBalloonBackground;
	
	public Rect rectBackgroundFor1024x768;
	private Rect rectTextFor1024x768;
	
	public GUIStyle gs;
	
	bool bOpenNextOnlyIfItIsNew;
	float fTimeSinceBeganShowing;
	
	/* Scale 4:3 machine Rect values for guiObjects */
	private Rect ScaledRect(Rect rect1024x768)
	{
		return new Rect(hud.X(rect1024x768.x), hud.Y(rect1024x768.y), hud.X(rect1024x768.width), hud.Y(rect1024x768.height));
	}
	
	public void ForceVisibility()
	{
		bIsVisible = true;
	}
	
	public bool IsVisibleNow()
	{
		return bIsVisible;
	}
	
	/* This function draws the message box on the HUD */
	public void Draw()
	{
		/* Don't draw invisible messageboxes */
		if (!bIsVisible)
			return;
		
		// Counted only while visible, once a frame on its repaint, so the minimum stay time starts
		// when the box is first drawn after opening.
		if (Event.current.type == EventType.Repaint)
			fTimeSinceBeganShowing += Time.deltaTime;
		
		/* Gray-out background if bIsBackgroundDarkened is true */
		if (bIsBackgroundDarkened && !hud.gm.bIsGamePaused)
		{
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texGrayOutBackground);
		}
		
		Rect rectScaledBack = ScaledRect(rectBackgroundFor1024x768);
		
		/* Close the message box when it's touched */
		if (!hud.gm.bIsGamePaused && GUI.Button(rectScaledBack, hud.texEmpty, this.gs))
		{
			/* Just a little delay to prevent accident */
			if (fTimeSinceBeganShowing >= MIN_TIME_IT_WILL_STAY)
			{
				Close();
			}
		}
		
		/* Draw message box background */
		GUI.DrawTexture(rectScaledBack, texBalloonBackground);
		
		/* Draw message box text */
		GUI.Label(ScaledRect(rectTextFor1024x768), RN_Language.IsEnglish() ? textEng : textTr, this.gs);
		
	}
	
	void Start()
	{
	}
	
	public void SetNextMessageBox(int _id, bool bOnlyIfItIsNew)
	{
		iNextMbId = _id;
		bOpenNextOnlyIfItIsNew = bOnlyIfItIsNew;
	}
	
	public bool Open(bool bOnlyIfItIsNew)
	{
		// With bOnlyIfItIsNew, a box already shown once is skipped and false is returned, so the
		// caller keeps its previous box.
		if (bOnlyIfItIsNew && bIsDisplayedYet)
			return false;
		
		// Only darkened boxes lock the HUD buttons, while Close always unlocks them.
		if (bIsBackgroundDarkened)
		{
			hud.LockButtons();
		}
		
		bIsVisible = true;
		bIsDisplayedYet = true;
		fTimeSinceBeganShowing = 0f;
		return true;
	}
	public void Close()
	{
		bIsVisible = false;
		hud.UnlockButtons();
		
		// -1 means no follow-up box.
		if (iNextMbId != -1)
			mbManager.OpenMessageBox(iNextMbId, bOpenNextOnlyIfItIsNew);
	}
	
	public void SetTurkish(string _textTr)
	{
		textTr = _textTr;		
	}
	
	public void RN_Init(RN_HUD _hud, RN_MessageBoxManager _mbManager, Rect _rectBackgroundFor1024x768, string _textEnglish, bool _bIsBackgroundDarkened, Texture _texGrayOutBackground, Texture _texBalloonBackground, int textSize, bool bIsColorfulText = false)
	{
		bIsVisible = false;
		bIsDisplayedYet = false;
		hud = _hud;
		mbManager = _mbManager;
		textEng = _textEnglish;
		texGrayOutBackground = _texGrayOutBackground;
		texBalloonBackground = _texBalloonBackground;
		bIsBackgroundDarkened = _bIsBackgroundDarkened;
		rectBackgroundFor1024x768 = _rectBackgroundFor1024x768;
		// The text area starts as a copy of the background and is then inset by one twentieth of
		// its size; for a 540x350 balloon that is 27 to the right, 40.5 narrower, and 17.5 lower.
		rectTextFor1024x768 = rectBackgroundFor1024x768;
		
		float fExtraPaddingX = rectBackgroundFor1024x768.width / 20, fExtraPaddingY = rectBackgroundFor1024x768.height / 20;
		
		rectTextFor1024x768.x += fExtraPaddingX;
		rectTextFor1024x768.width -= fExtraPaddingX * 1.5f;
		
		rectTextFor1024x768.y += fExtraPaddingY;
		
		gs = new GUIStyle();
		
		gs.font = hud.font;
		gs.normal.textColor = !bIsColorfulText ? Color.black : Color.white;
		gs.wordWrap = true;
			
		gs.fontSize = (int) hud.Y(textSize);
		// Screens of 4:3 or narrower get text at 90 percent size.
		if (Camera.main.aspect <= 1.33334f)
			gs.fontSize = (int) (gs.fontSize * 0.9f);
		
		gs.richText = true;
		
	}
	
	void Update()
	{
	}
}
