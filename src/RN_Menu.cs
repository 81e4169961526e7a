/*
 * Drives the main menu through Unity's immediate-mode OnGUI. A set of boolean flags chooses which
 * screens are drawn on each call, and buttons flip those flags to move between the main screen,
 * settings, credits, and the single-player and pass-and-play setup screens. The setup screens let
 * the player add, remove and recolour faction slots, and colours stay unique through per-mode
 * taken arrays and the cyclic NextFreeTexture searches. Pressing Play shows a loading screen. A
 * delayed StartSPGame or StartPPGame then turns the slots into RN_Faction components on
 * gameObject, hands them to gameManager.RN_Start with the current level, and disables this
 * component. Start fills the localized strings and starting slot textures that OnGUI reads.
 */
using System;
using UnityEngine;

public class RN_Menu : RN_UiBase
{
	/// <summary>
	/// Minimum time, in seconds accumulated by OnGUI, that must pass between two accepted Escape
	/// presses in PhoneBackButtonPressed.
	/// </summary>
	private const float fBackButtonCounterLimit = 0.4f;
	private bool bShowDifficultyOption;
	private bool bShowCreditsA;
	private bool bShowCreditsB;
    private bool bShowSettingsScreen;
	private bool bIsLoadingScreenOn;
    /// <summary>
    /// Grows by Time.deltaTime on every OnGUI call and is reset to zero only when an Escape press
    /// is accepted.
    /// </summary>
    private float fBackButtonCounter;

	private RN_Dizgi dzgSinglePlayer;
	private RN_Dizgi dzgPassNPlay;
	private RN_Dizgi dzgSettings;
	private RN_Dizgi dzgSupport;
	private RN_Dizgi dzgQuit;
	private RN_Dizgi dzgBuy;
	private RN_Dizgi dzgHuman;
	private RN_Dizgi dzgComputer;
	private RN_Dizgi dzgPlay;
	private RN_Dizgi dzgBack;
	private RN_Dizgi dzgMusic;
	private RN_Dizgi dzgSound;
	private RN_Dizgi dzgTrees;
	private RN_Dizgi dzgInstantAi;
	private RN_Dizgi dzgQuality;
	private RN_Dizgi dzgTutorial;
	private RN_Dizgi dzgDetailedMap;
	private RN_Dizgi dzgSimpleMap;

	public bool bShowFirstGUI = true;
	public GameObject gameObject;
	public RN_GameManager gameManager;
    public RN_PauseMenu pauseMenu;

	public GUIStyle guiStyleButton;
	public GUIStyle guiStyleHP;
	public GUIStyle guiStylePlay;
	public GUIStyle guiStyleBack;
	public GUIStyle guiStylePlus;
	public GUIStyle guiStyleMinus;
	public GUIStyle guiStylePlusEmpty;
	public GUIStyle guiStyleMinusEmpty;
	public GUIStyle guiStyleOn;
	public GUIStyle guiStyleOff;
	public GUIStyle guiStyleCreditsButton;
	public GUIStyle guiStyleCreditsBackgroundA;
	public GUIStyle guiStyleCreditsBackgroundB;
	public GUIStyle guiStyleColorB;
	public GUIStyle guiStyleMainMenuButton;
	public GUIStyle guiStyleArrow;
	public GUIStyle guiStyleArrowBack;
	public GUIStyle guiStyleText;
	public GUIStyle guiStyleOurWebsite;
	public GUIStyle guiStyleContactMail;
	public GUIStyle gsLangEnglish, gsLangTurkish, gsLangTemp;

	public Texture2D texMainMenuBackground;
	public Texture2D texPlayerBackground;
	public Texture2D texUnityLogo;
	public Texture2D texLogo;
	public Texture2D texRobotArtwork;
	public Texture2D texLoadingScreen, texSettingElements, texTrial, texPressEdition;
	public Texture2D texSimpleMap, texDetailedMap;
	public Texture2D texDevLogo;
	public Texture2D texTransparent;
	public Texture texTrialExpired;

	public bool bShowPopupSP;
	public bool bShowPopupPP;
	private bool bShowSupportPage;

	public Texture2D emptyTexture, texON, texOFF;
	public Texture2D[] buttonTextures = new Texture2D[8];
	private Texture2D[] myButtonTextures = new Texture2D[8];
	/// <summary>
	/// Colour index held by each single-player slot, where -1 means empty; slot 0 is the human and
	/// starts with colour 0. Slots are added and removed only at the end, so filled entries stay
	/// contiguous, and PrepareFactionList_SP relies on this when it stops at the first -1.
	/// </summary>
	private int[] texIndexes = new int[8] { 0, -1, -1, -1, -1, -1, -1, -1 };
	/// <summary>
	/// Marks which colour indices are held in single-player mode; kept in step with texIndexes so
	/// no two slots share a colour.
	/// </summary>
	private bool[] colorTaken = new bool[8] { true, false, false, false, false, false, false, false };
	private Texture2D[] myHmnButtonTextures = new Texture2D[8];
	private Texture2D[] myEnButtonTextures = new Texture2D[8];
	/// <summary>
	/// Pass-and-play keeps humans and computer players in separate index arrays but shares one
	/// colorTakenPP, so colours stay unique across both rows; two humans with colours 0 and 1 exist
	/// at start.
	/// </summary>
	private int[] texHmnIndexes = new int[8] { 0, 1, -1, -1, -1, -1, -1, -1 };
	private int[] texEnIndexes = new int[8] { -1, -1, -1, -1, -1, -1, -1, -1 };
	private bool[] colorTakenPP = new bool[8] { true, true, false, false, false, false, false, false };
	/// <summary>
	/// Total players per mode, human and computer together; playerNumberPP minus humanNumber gives
	/// the computer count.
	/// </summary>
	private int playerNumberSP = 2;
	private int playerNumberPP = 2;

	public RN_Faction[] factionsList;
	public int humanNumber = 2;
	public int factionButtonsStartX = 270;
	/// <summary>
	/// Set when a slot was just added and still needs a colour; it starts true in single-player so
	/// slot 1 gets its colour the first time that screen is drawn.
	/// </summary>
	private bool newEnemySP = true;
	private bool newEnemyPP = false;
	private bool newHuman = false;

	/// <summary>
	/// Gives each menu string an English and a Turkish text, which the drawing code reads back
	/// through .s.
	/// </summary>
	private void InitDizgis()
	{
		dzgSinglePlayer.Set("SINGLE PLAYER", "TEK OYUNCU");
		dzgPassNPlay.Set("PASS 'N PLAY", "PASS 'N PLAY");
		dzgSupport.Set("SUPPORT", "DESTEK");
		dzgSettings.Set("SETTINGS", "AYARLAR");
		dzgQuit.Set("QUIT", "ÇIKIŞ");
		dzgBuy.Set("BUY", "SATIN AL");
		dzgHuman.Set("HUMAN", "İNSAN");
		dzgComputer.Set("COMPUTER", "BİLGİSAYAR");
		dzgPlay.Set("PLAY!", "OYNA!");
		dzgBack.Set("BACK", "GERİ DÖN");
		dzgInstantAi.Set("INSTANT AI", "HIZLI YAPAY ZEKA");
		dzgMusic.Set("MUSIC", "MÜZİK");
		dzgSound.Set("SOUND", "SES");
		dzgTutorial.Set("TUTORIAL", "TUTORIAL");
		dzgTrees.Set("TREES", "AĞAÇLAR");
		dzgQuality.Set("VIDEO QUALITY", "GÖRÜNTÜ KALİTESİ");
		dzgDetailedMap.Set("DETAILED MAP", "DETAYLI HARİTA");
		dzgSimpleMap.Set("SIMPLE MAP", "SADE HARİTA");
	}

	/// <summary>
	/// Builds a new style in output whose normal image is the hover image when lang is the current
	/// language, so the selected flag always looks highlighted; hover keeps the original hover
	/// image.
	/// </summary>
	private void CopyLanguageFlagGUIStyle(GUIStyle original, out GUIStyle output, RN_Language.Language lang)
	{
		bool isSelected = (RN_Language.language == lang);
		output = new GUIStyle();
		output.normal.background = isSelected ? original.hover.background : original.normal.background;
		output.hover.background = original.hover.background;
	}

	/// <summary>
	/// Draws the English flag at the right edge and the Turkish flag one width plus spacing to its
	/// left; both reuse gsLangTemp, which is rebuilt before each button.
	/// </summary>
	private void DrawLanguageFlags()
	{
		float width = X(150f, true);
		float height = Y(89f);
		float spaceToRight = X(10f, true);
		
		Rect rect = new Rect(Screen.width - width - spaceToRight, Y(670f), width, height);
		CopyLanguageFlagGUIStyle(gsLangEnglish, out gsLangTemp, RN_Language.Language.ENGLISH);
		if (GUI.Button(rect, string.Empty, gsLangTemp))
			RN_Language.SetLanguage(RN_Language.Language.ENGLISH);

		float spaceBetweenButtons = X(15f, true);
		rect.x -= width + spaceBetweenButtons;
		CopyLanguageFlagGUIStyle(gsLangTurkish, out gsLangTemp, RN_Language.Language.TURKISH);
		if (GUI.Button(rect, string.Empty, gsLangTemp))
			RN_Language.SetLanguage(RN_Language.Language.TURKISH);
	}

	/// <summary>
	/// Sets fontSize and alignment on the shared guiStyleText, so any later label that uses it must
	/// set its own values.
	/// </summary>
	private void DrawPageTitle(RN_Dizgi dzg)
	{
		Rect rect = new Rect(X(30f, false), Y(10f), Screen.width, Y(60f));
		guiStyleText.fontSize = (int)Y(50f);
		guiStyleText.alignment = TextAnchor.LowerLeft;
		GUI.Label(rect, dzg.s, guiStyleText);
	}

	/// <summary>
	/// Back, by button or Escape, returns to the main screen; the website and contact buttons share
	/// one rect, and the second is placed at the same margin from the right edge.
	/// </summary>
	private void DrawSupportPage()
	{
		DrawBackground();
		DrawPageTitle(dzgSupport);

		// Back button
		Rect rect = new Rect(X(30f, bKeepAspectRatio: true), Y(650f), X(277f, bKeepAspectRatio: true), Y(110f));
		if (Button(guiStyleButton, rect, dzgBack) || PhoneBackButtonPressed())
		{
			bShowSupportPage = false;
			bShowFirstGUI = true;
		}

		// Draw dev logo
		float width = X(900f, true), height = Y(450f);
		Rect rectLogo = new Rect((Screen.width - width) / 2f, Y(20f), width, height);
		GUI.DrawTexture(rectLogo, texDevLogo);

		// Our website button
		float xRight = X(100f, true);
		rect.Set(xRight, Y(450f), X(400, true), Y(144f));
		if (GUI.Button(rect, string.Empty, guiStyleOurWebsite))
		{
			Application.OpenURL("http://www.devteam.example");
		}

		// Our contact button
		rect.x = Screen.width - rect.width - xRight;
		if (GUI.Button(rect, string.Empty, guiStyleContactMail))
		{
			Application.OpenURL("mailto:contact@devteam.example");
		}
	}

	private void DrawVersionInfo()
	{
		int fontSize = (int)X(25f);
		guiStyleText.fontSize = fontSize;
		guiStyleText.alignment = TextAnchor.UpperLeft;
		GUI.Label(new Rect(X(5f), Screen.height - fontSize - Y(10f), X(200f), fontSize * 2), gameManager.GetVersion(), guiStyleText);
	}

	/// <summary>
	/// Escape counts only after the counter has passed the limit, and accepting it resets the
	/// counter. GetKeyDown stays true for the whole frame and several screens check it within one
	/// OnGUI call, so the reset keeps one press from being taken twice, for example skipping
	/// credits A and B together.
	/// </summary>
	private bool PhoneBackButtonPressed()
	{
		if (fBackButtonCounter > fBackButtonCounterLimit)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				fBackButtonCounter = 0f;
				return true;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Width is derived from height at 16:9 and drawn from the left edge; a 1080-pixel-high screen
	/// gives a 1920-pixel-wide image.
	/// </summary>
	private void DrawBackground()
	{
		GUI.DrawTexture(new Rect(0, 0, Screen.height * 16f / 9f, Screen.height), texMainMenuBackground);
	}

	/// <summary>
	/// Shows the current level as a simple or detailed map and lets the arrows switch it. The left
	/// arrow picks PHONE_LEVEL and acts only while the detailed map is shown; the right arrow picks
	/// NORMAL_LEVEL and acts only while the simple one is.
	/// </summary>
	private void DrawSimpleOrDetailedMapPane()
	{
		bool bIsSimple = gameManager.GetCurrentLevel() == RN_GameManager.PHONE_LEVEL;
		float width = X(468f, true);
		float xBegin = (Screen.width - width) / 2f;
		Rect rect = new Rect(xBegin, Y(113f), width, Y(307f));
		GUI.DrawTexture(rect, bIsSimple ? texSimpleMap : texDetailedMap);

		guiStyleText.alignment = TextAnchor.LowerCenter;
		guiStyleText.fontSize = (int)Y(40f);
		rect.y -= Y(5); // center text verticaly
		GUI.Label(rect, bIsSimple ? dzgSimpleMap.s : dzgDetailedMap.s, guiStyleText);

		// Draw left and right arrows
		float arrowsWidth = X(100f, true);
		float arrowsHeight = Y(300f);
		Color cArrows = new Color(1f, 1f, 1f, 1f);
		// The arrow that would change nothing is drawn at 40% opacity through GUI.color.
		if (bIsSimple)
		{
			cArrows.a = 0.4f;
			GUI.color = cArrows;
		}
		// GUI.Button is evaluated before the state test, so the faded arrow is still drawn and
		// takes the click but does nothing.
		if (GUI.Button(new Rect(xBegin - arrowsWidth - X(20f, true), arrowsHeight, arrowsWidth, Y(120f)), string.Empty, guiStyleArrowBack) && !bIsSimple)
		{
			gameManager.SetCurrentLevel(RN_GameManager.PHONE_LEVEL);
			// Updating the local copy lets the right arrow below use the new state in this same
			// call.
			bIsSimple = true;
		}

		if (!bIsSimple)
		{
			cArrows.a = 0.4f;
			GUI.color = cArrows;
		}
		else
		{
			cArrows.a = 1f;
			GUI.color = cArrows;
		}
		if (GUI.Button(new Rect(rect.xMax + X(20f, true), arrowsHeight, arrowsWidth, Y(120f)), string.Empty, guiStyleArrow) && bIsSimple)
		{
			gameManager.SetCurrentLevel(RN_GameManager.NORMAL_LEVEL);
			bIsSimple = false;
		}
		// Restores full opacity so later GUI drawing is not faded.
		cArrows.a = 1f;
		GUI.color = cArrows;
	}

	private void DrawUnityLogo()
	{
		float width = X(256f, true);
		float height = Y(128f);
		Rect rect = new Rect(Screen.width - width, Screen.height - height + Y(15f), width, height);
		GUI.DrawTexture(rect, texUnityLogo);
	}

	/// <summary>
	/// Adds one RN_Faction per filled slot as a computer player with its colour and id. It fills
	/// the rest up to MAX_FACTIONS with id -1 placeholders, then makes slot 0 the human. Example:
	/// texIndexes {0, 3, 5, -1, ...} gives factions with colours 0, 3, 5 and ids 0 to 2, and id -1
	/// for the others.
	/// </summary>
	private void PrepareFactionList_SP()
	{
		int i, j;
		factionsList = new RN_Faction[RN_GameManager.MAX_FACTIONS];
		for (i = 0; i < RN_GameManager.MAX_FACTIONS && texIndexes[i] != -1; i++)
		{
			factionsList[i] = gameObject.AddComponent("RN_Faction") as RN_Faction;
			factionsList[i].bIsAi = true;
			factionsList[i].iColorID = texIndexes[i];
			factionsList[i].id = i;
		}
		j = i;
		for (i = j; i < RN_GameManager.MAX_FACTIONS; i++)
		{
			factionsList[i] = gameObject.AddComponent("RN_Faction") as RN_Faction;
			factionsList[i].id = -1;
		}
		factionsList[0].bIsAi = false;
	}

	/// <summary>
	/// Lays out humans first, then computer players, then id -1 placeholders, with ids matching
	/// array positions. Example: humans {0, 1} and computers {4, -1, ...} give ids 0 and 1 as
	/// humans with colours 0 and 1, id 2 as a computer with colour 4, and id -1 after.
	/// </summary>
	private void PrepareFactionList_PP()
	{
		int i, j;
		factionsList = new RN_Faction[RN_GameManager.MAX_FACTIONS];
		for (i = 0; i < RN_GameManager.MAX_FACTIONS && texHmnIndexes[i] != -1; i++)
		{
			factionsList[i] = gameObject.AddComponent("RN_Faction") as RN_Faction;
			factionsList[i].id = i;
			factionsList[i].iColorID = texHmnIndexes[i];
			factionsList[i].bIsAi = false;
		}
		j = i;
		// i - j indexes texEnIndexes from zero while i keeps counting positions in factionsList.
		for (i = j; i < RN_GameManager.MAX_FACTIONS && texEnIndexes[i - j] != -1; i++)
		{
			factionsList[i] = gameObject.AddComponent("RN_Faction") as RN_Faction;
			factionsList[i].id = i;
			factionsList[i].iColorID = texEnIndexes[i - j];
			factionsList[i].bIsAi = true;
		}
		j = i;
		for (i = j; i < RN_GameManager.MAX_FACTIONS; i++)
		{
			factionsList[i] = gameObject.AddComponent("RN_Faction") as RN_Faction;
			factionsList[i].id = -1;
		}
	}

	private void PrintFactions()
	{
		for (int i = 0; i < RN_GameManager.MAX_FACTIONS; i++)
		{
			factionsList[i].Print();
		}
	}

	private void Start()
	{
		InitDizgis();

		// bShowFirstGUI is a public field, so when it starts false the menu is skipped and the HUD
		// is marked as in game.
		if (!bShowFirstGUI)
		{
			gameManager.hud.isGameOn = true;
		}

		// Slot textures for human colour 0 and the first computer. Slot 1's index is still -1, and
		// the first draw of the single-player screen resolves it to colour 1 through newEnemySP,
		// since the search from -1 starts at 0 and 0 is taken.
		myButtonTextures[0] = buttonTextures[0];
		myButtonTextures[1] = buttonTextures[1];

		// Preloads the textures for the starting humans from their colour indices.
		for (int i = 0; i < humanNumber; i++)
		{
			myHmnButtonTextures[i] = buttonTextures[texHmnIndexes[i]];
		}
	}

	/// <summary>
	/// Searches cyclically from k + 1, wrapping to 0 at MAX_FACTIONS, for the first colour not
	/// taken, and returns -1 when the search comes back to k without one. Example: k = 6 with
	/// colours 7 and 0 taken and 1 free checks 7, then 0, then returns 1. With k = -1 the search
	/// starts at 0, which is how empty slots get their first colour.
	/// </summary>
	private int NextFreeTexture(int k)
	{
		int i;
		for (i = k + 1; ; i++)
		{
			if (i >= RN_GameManager.MAX_FACTIONS)
			{
				i = 0;
			}
			if (i == k)
			{
				break;
			}
			if (!colorTaken[i])
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Same cyclic search as NextFreeTexture, but over the pass-and-play colorTakenPP.
	/// </summary>
	private int NextFreeTexturePP(int k)
	{
		int i;
		for (i = k + 1; ; i++)
		{
			if (i >= RN_GameManager.MAX_FACTIONS)
			{
				i = 0;
			}
			if (i == k)
			{
				break;
			}
			if (!colorTakenPP[i])
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Called by Invoke after a short delay so the loading screen set in OnGUI is drawn first. It
	/// clears every setup flag, builds the factions, starts the game on the current level and
	/// disables this component so OnGUI stops running.
	/// </summary>
	private void StartPPGame()
	{
		print("START PP GAME");
		bShowFirstGUI = false;
		bShowPopupSP = false;
		bShowPopupPP = false;
		gameManager.hud.isGameOn = true;
		PrepareFactionList_PP();
		gameManager.RN_Start(factionsList, gameManager.GetCurrentLevel());
		enabled = false;
	}

	/// <summary>
	/// Single-player counterpart of StartPPGame, with the same order of steps.
	/// </summary>
	private void StartSPGame()
	{
		print("START SP GAME");
		bShowFirstGUI = false;
		bShowPopupSP = false;
		bShowPopupPP = false;
		gameManager.hud.isGameOn = true;
		PrepareFactionList_SP();
		gameManager.RN_Start(factionsList, gameManager.GetCurrentLevel());
		enabled = false;
	}

	private void DrawLoadingScreen()
	{
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), texLoadingScreen);
	}

	/// <summary>
	/// Settings page: the controls come from pauseMenu.DrawSettings, alongside the language flags
	/// and a Back button that also answers Escape.
	/// </summary>
	private void DrawSettingsScreen()
    {
		DrawBackground();
		DrawPageTitle(dzgSettings);
		pauseMenu.DrawSettings(false);
		DrawLanguageFlags();

		Rect rect = new Rect(X(30f, bKeepAspectRatio: true), Y(650f), X(277f, bKeepAspectRatio: true), Y(110f));
		if (Button(guiStyleButton, rect, dzgBack) || PhoneBackButtonPressed())
		{
			bShowSettingsScreen = false;
			bShowFirstGUI = true;
		}
	}

	/// <summary>
	/// Draws the human and computer row backgrounds Y(120f) apart, with their captions placed left
	/// of the faction buttons. The caller's guiStyleText alignment is restored, but its font size
	/// stays changed.
	/// </summary>
	private void DrawHumanComputerBarBackground()
	{
		float xLeft = X(30f, true);
		float width = Screen.width - xLeft * 2f;
		float sizeBtw = X(factionButtonsStartX, false) - xLeft;
		Rect rect = new Rect(xLeft, Y(415f), width, Y(100f));
		GUI.DrawTexture(rect, texPlayerBackground);

		TextAnchor tmp = guiStyleText.alignment;
		guiStyleText.alignment = TextAnchor.MiddleCenter;
		guiStyleText.fontSize = (int)X(30f, false);
		rect.width = sizeBtw;
		GUI.Label(rect, dzgHuman.s, guiStyleText);

		rect.y += Y(120f);
		rect.width = width;
		GUI.DrawTexture(rect, texPlayerBackground);

		rect.width = sizeBtw;
		GUI.Label(rect, dzgComputer.s, guiStyleText);
		guiStyleText.alignment = tmp;
	}

	private void OnGUI()
	{
        // Each call first advances the Escape counter; once the loading screen is on, it replaces
        // everything else.
        fBackButtonCounter += Time.deltaTime;

		if (bIsLoadingScreenOn)
		{
			DrawLoadingScreen();
			return;
		}

		// Reset on every call because the setup screens raise it to Y(40f) for Play and Back.
		guiStyleButton.fontSize = (int)Y(30f);

		if (bShowFirstGUI)
		{
			DrawBackground();
            DrawVersionInfo();

			// Draw logo
			float widthLogo = X(369, true);
			float heightLogo = Y(333);
			float sizeSquare = Screen.height;
			Rect rect = new Rect(0f, 0f, sizeSquare, sizeSquare);
			// On screens narrower than 1.4:1, such as 4:3 at about 1.33, the artwork is pushed
			// left.
			if ((float)Screen.width / Screen.height < 1.4f)
				rect.x -= X(120f, false);
            GUI.DrawTexture(rect, texRobotArtwork);

			rect = new Rect((Screen.width - widthLogo) / 2f, 0f, widthLogo, heightLogo);
			GUI.DrawTexture(rect, texLogo);

			// Single player button
			rect = new Rect(X(700f), Y(170f), X(300f, true), Y(92f));
            if (Button(guiStyleButton, rect, dzgSinglePlayer))
            {
                bShowPopupSP = true;
                bShowFirstGUI = false;
				gameManager.soundManager.PlaySound(RN_SoundManager.DING);
            }

			// Two player button
			rect.y += Y(110f);
            if (Button(guiStyleButton, rect, dzgPassNPlay))
            {
                bShowPopupPP = true;
                bShowFirstGUI = false;
				gameManager.soundManager.PlaySound(RN_SoundManager.DING);
            }

			// Settings button
			rect.y += Y(110f);
            if (Button(guiStyleButton, rect, dzgSettings))
            {
				bShowFirstGUI = false;
				bShowSettingsScreen = true;
            }

			// Quit button
			rect.y += Y(110f);
            if (Button(guiStyleButton, rect, dzgQuit))
            {
                Application.Quit();
            }

			// Credits button
			Rect rectCreditsButton = new Rect(Screen.width - X(500f), Y(500f), X(175f, true), Y(270f));
			if (GUI.Button(rectCreditsButton, string.Empty, guiStyleCreditsButton))
			{
				gameManager.soundManager.PlaySound(RN_SoundManager.DING);
				bShowCreditsA = true;
				bShowFirstGUI = false;
			}

			DrawLanguageFlags();
		}

		// Screen blocks are separate ifs in a fixed order, so a button that switches flags above
		// shows the next screen in the same call.
		if (bShowSettingsScreen)
        {
			DrawSettingsScreen();
        }

		if (bShowPopupSP)
		{
			DrawBackground();
			DrawHumanComputerBarBackground();
			DrawPageTitle(dzgSinglePlayer);
			DrawSimpleOrDetailedMapPane();

			// Slot 0, the human, sits on the upper row; a click moves it to the next free colour
			// and frees the old one.
			if (GUI.Button(new Rect(X(factionButtonsStartX, false), Y(430f), X(80f, bKeepAspectRatio: true), Y(80f)), myButtonTextures[0], guiStyleColorB))
			{
				int newIndex = NextFreeTexture(texIndexes[0]);
				if (newIndex > -1)
				{
					myButtonTextures[0] = buttonTextures[newIndex];
					if (texIndexes[0] > -1)
						colorTaken[texIndexes[0]] = false;
					texIndexes[0] = newIndex;
					colorTaken[newIndex] = true;
				}
			}
			// Computer slots 1 up to playerNumberSP - 1 go on the lower row, each shifted one
			// button width.
			for (int i = 1; i < playerNumberSP; i++)
			{
				// After Plus, the new last slot takes the next free colour after its current
				// index; the flag stays set until a free colour is found.
				if (newEnemySP)
				{
					int newIndex = NextFreeTexture(texIndexes[playerNumberSP - 1]);
					if (newIndex > -1)
					{
						myButtonTextures[playerNumberSP - 1] = buttonTextures[newIndex];
						if (texIndexes[playerNumberSP - 1] > -1)
							colorTaken[texIndexes[playerNumberSP - 1]] = false;
						texIndexes[playerNumberSP - 1] = newIndex;
						colorTaken[newIndex] = true;
						newEnemySP = false;
					}
				}

				if (GUI.Button(new Rect(X(factionButtonsStartX, false) + X(80f, bKeepAspectRatio: true) * (i - 1), Y(550f), X(80f, bKeepAspectRatio: true), Y(80f)), myButtonTextures[i], guiStyleColorB))
				{
					// Left click cycles this slot's colour. Right click removes the last computer
					// slot, not the clicked one, while more than two players remain, so filled
					// slots stay contiguous.
					if (Event.current.button == 0)
					{
						int newIndex = NextFreeTexture(texIndexes[i]);
						if (newIndex > -1)
						{
							myButtonTextures[i] = buttonTextures[newIndex];
							if (texIndexes[i] > -1)
								colorTaken[texIndexes[i]] = false;
							texIndexes[i] = newIndex;
							colorTaken[newIndex] = true;
						}
					}
					else if (Event.current.button == 1 && playerNumberSP > 2)
					{
						colorTaken[texIndexes[playerNumberSP - 1]] = false;
						texIndexes[playerNumberSP - 1] = -1;
						myButtonTextures[playerNumberSP - 1] = emptyTexture;
						playerNumberSP--;
					}
				}
			}

			// Plus sits right after the last computer slot and Minus one place further; at
			// MAX_FACTIONS Plus is hidden and Minus moves back into its place. Example: three
			// players give computer slots at offsets 0 and 1, Plus at 2 and Minus at 3.
			bool isMinusButtonNecessary = playerNumberSP > 2;
			Rect plusSP = new Rect(X(factionButtonsStartX, false) + X(80f, bKeepAspectRatio: true) * (playerNumberSP - 1), Y(545f), X(80f, bKeepAspectRatio: true), Y(80f));
			bool isPlusButtonExists = false;
			if (playerNumberSP < RN_GameManager.MAX_FACTIONS)
			{
				isPlusButtonExists = true;

				if (GUI.Button(plusSP, string.Empty, guiStylePlus))
				{
					newEnemySP = true;

					playerNumberSP++;
				}
			}
			Rect minusSP = new Rect(X(factionButtonsStartX, false) + X(80f, bKeepAspectRatio: true) * playerNumberSP, Y(545f), X(80f, bKeepAspectRatio: true), Y(80f));
			if (!isPlusButtonExists)
				minusSP.x -= X(80, true);
			if (isMinusButtonNecessary)
			{
				if (GUI.Button(minusSP, string.Empty, guiStyleMinus))
				{
					// Removes the last slot and returns its colour to the pool.
					colorTaken[texIndexes[playerNumberSP - 1]] = false;
					texIndexes[playerNumberSP - 1] = -1;
					myButtonTextures[playerNumberSP - 1] = emptyTexture;
					playerNumberSP--;
				}
			}

			float width = X(354f, true);
			Rect rectBottomButton = new Rect(Screen.width - width - X(10f, false), Y(650f), width, Y(110f));
			guiStyleButton.fontSize = (int)Y(40f);
			if (Button(guiStyleButton, rectBottomButton, dzgPlay))
			{
				// Shows the loading screen at once and starts the game after 0.1 s so that screen
				// gets drawn first.
				bIsLoadingScreenOn = true;
				Invoke("StartSPGame", 0.1f);
			}

			rectBottomButton = new Rect(X(30f, true), Y(650f), width, Y(110f));
			if (Button(guiStyleButton, rectBottomButton, dzgBack) || PhoneBackButtonPressed())
			{
				bShowPopupSP = false;
				bShowFirstGUI = true;
			}
		}
		if (bShowPopupPP)
		{
			DrawBackground();
			DrawHumanComputerBarBackground();
			DrawPageTitle(dzgPassNPlay);
			DrawSimpleOrDetailedMapPane();

			for (int h = 0; h < humanNumber; h++)
			{
				// After Plus, the new last human takes the next free colour, which is shared with
				// the computer row through colorTakenPP.
				if (newHuman)
				{
					int newIndex = NextFreeTexturePP(texHmnIndexes[humanNumber - 1]);
					print("newhuman:" + newIndex);
					if (newIndex > -1)
					{
						myHmnButtonTextures[humanNumber - 1] = buttonTextures[newIndex];
						if (texHmnIndexes[humanNumber - 1] > -1)
							colorTakenPP[texHmnIndexes[humanNumber - 1]] = false;
						texHmnIndexes[humanNumber - 1] = newIndex;
						colorTakenPP[newIndex] = true;
						newHuman = false;
					}
				}

				Rect rectH = new Rect(X(factionButtonsStartX, false) + X(80f, bKeepAspectRatio: true) * h, Y(430f), X(80f, bKeepAspectRatio: true), Y(80f));

				if (GUI.Button(rectH, myHmnButtonTextures[h], guiStyleColorB))
				{
					if (Event.current.button == 0)
					{
						int newIndex = NextFreeTexturePP(texHmnIndexes[h]);
						if (newIndex > -1)
						{
							myHmnButtonTextures[h] = buttonTextures[newIndex];
							if (texHmnIndexes[h] > -1)
								colorTakenPP[texHmnIndexes[h]] = false;
							texHmnIndexes[h] = newIndex;
							colorTakenPP[newIndex] = true;
						}
					}
					else if (Event.current.button == 1)
					{
						// Right click removes the last human, keeping at least one, and lowers the
						// total as well.
						if (humanNumber > 1)
						{
							colorTakenPP[texHmnIndexes[humanNumber - 1]] = false;
							texHmnIndexes[humanNumber - 1] = -1;
							myHmnButtonTextures[humanNumber - 1] = emptyTexture;
							playerNumberPP--;
							humanNumber--;
						}
					}
				}
			}

			// Human Plus is limited by the total, since humans and computers share MAX_FACTIONS;
			// it sits after the last human, with Minus one place further.
			bool isMinusButtonNecessary = humanNumber > 1;
			Rect rectHum = new Rect(X(factionButtonsStartX, false) + X(80f, bKeepAspectRatio: true) * humanNumber, Y(420f), X(80f, bKeepAspectRatio: true), Y(80f));
			bool isPlusButtonExists = false;
			if (playerNumberPP < RN_GameManager.MAX_FACTIONS)
			{
				isPlusButtonExists = true;
				if (GUI.Button(rectHum, string.Empty, guiStylePlus))
				{
					newHuman = true;
					playerNumberPP++;
					humanNumber++;
				}
			}
			Rect rectHumMinus = new Rect(X(factionButtonsStartX, false) + X(80f, bKeepAspectRatio: true) * (humanNumber + 1), Y(420f), X(80f, bKeepAspectRatio: true), Y(80f));
			if (!isPlusButtonExists)
			{
				rectHumMinus.x -= X(80f, bKeepAspectRatio: true);
			}
			if (isMinusButtonNecessary && GUI.Button(rectHumMinus, string.Empty, guiStyleMinus))
			{
				colorTakenPP[texHmnIndexes[humanNumber - 1]] = false;
				texHmnIndexes[humanNumber - 1] = -1;
				myHmnButtonTextures[humanNumber - 1] = emptyTexture;
				playerNumberPP--;
				humanNumber--;
			}

			// The computer count is recomputed after each button because a right click can remove
			// one during the loop.
			int enemyNumber = playerNumberPP - humanNumber;
			int j, k, indexF;
			for (j = 0; j < enemyNumber; j++)
			{
				if (newEnemyPP)
				{
					k = NextFreeTexturePP(texEnIndexes[enemyNumber - 1]);
					print("newenemy:" + k);
					if (k > -1)
					{
						myEnButtonTextures[enemyNumber - 1] = buttonTextures[k];
						if (texEnIndexes[enemyNumber - 1] > -1)
							colorTakenPP[texEnIndexes[enemyNumber - 1]] = false;
						texEnIndexes[enemyNumber - 1] = k;
						colorTakenPP[k] = true;
						newEnemyPP = false;
					}
				}

				if (GUI.Button(new Rect(X(factionButtonsStartX, false) + X(80f, bKeepAspectRatio: true) * j, Y(550f), X(80f, bKeepAspectRatio: true), Y(80f)), myEnButtonTextures[j], guiStyleColorB))
				{
					if (Event.current.button == 0)
					{
						indexF = NextFreeTexturePP(texEnIndexes[j]);
						if (indexF > -1)
						{
							myEnButtonTextures[j] = buttonTextures[indexF];
							if (texEnIndexes[j] > -1)
								colorTakenPP[texEnIndexes[j]] = false;
							texEnIndexes[j] = indexF;
							colorTakenPP[indexF] = true;
						}
					}
					else if (Event.current.button == 1)
					{
						// Right click removes the last computer slot, not the clicked one, and
						// frees its colour.
						colorTakenPP[texEnIndexes[enemyNumber - 1]] = false;
						texEnIndexes[enemyNumber - 1] = -1;
						myEnButtonTextures[enemyNumber - 1] = emptyTexture;
						playerNumberPP--;
					}
				}

				enemyNumber = playerNumberPP - humanNumber;
			}

			isMinusButtonNecessary = enemyNumber > 0;
			isPlusButtonExists = false;
			Rect rectEnPlus = new Rect(X(factionButtonsStartX, false) + X(80f, bKeepAspectRatio: true) * enemyNumber, Y(545f), X(80f, bKeepAspectRatio: true), Y(80f));
			if (playerNumberPP < RN_GameManager.MAX_FACTIONS)
			{
				isPlusButtonExists = true;
				if (GUI.Button(rectEnPlus, string.Empty, guiStylePlus))
				{
					newEnemyPP = true;
					playerNumberPP++;
				}
			}
			Rect rectEnMinus = new Rect(X(factionButtonsStartX, false) + X(80f, bKeepAspectRatio: true) * (enemyNumber + 1), Y(545f), X(80f, bKeepAspectRatio: true), Y(80f));
			if (!isPlusButtonExists)
			{
				rectEnMinus.x -= X(80f, bKeepAspectRatio: true);
			}
			if (isMinusButtonNecessary && GUI.Button(rectEnMinus, string.Empty, guiStyleMinus))
			{
				colorTakenPP[texEnIndexes[enemyNumber - 1]] = false;
				texEnIndexes[enemyNumber - 1] = -1;
				myEnButtonTextures[enemyNumber - 1] = emptyTexture;
				playerNumberPP--;
			}

			// Play needs at least two players; otherwise it is drawn at half opacity and clicks on
			// it do nothing.
			bool isPlayButtonActive = playerNumberPP > 1;
			if (!isPlayButtonActive)
			{
				GUI.color = new Color(1f, 1f, 1f, 0.5f);
			}
			float width = X(354f, true);
			guiStyleButton.fontSize = (int)Y(40f);
			Rect rectBottomButton = new Rect(Screen.width - width - X(10f, false), Y(650f), width, Y(110f));
			if (Button(guiStyleButton, rectBottomButton, dzgPlay))
			{
				if (isPlayButtonActive)
				{
					bIsLoadingScreenOn = true;
					Invoke("StartPPGame", 0.1f);
				}
			}
			// Restores full opacity after the possibly faded Play button.
			GUI.color = Color.white;
			rectBottomButton = new Rect(X(30f, true), Y(650f), X(277f, bKeepAspectRatio: true), Y(110f));
			if (Button(guiStyleButton, rectBottomButton, dzgBack) || PhoneBackButtonPressed())
			{
				bShowPopupPP = false;
				bShowFirstGUI = true;
			}
		}

		if (bShowCreditsA)
		{
			// Credits are two full-screen buttons: a click or Escape moves from page A to page B,
			// and from B back to the main screen.
			if (GUI.Button(new Rect(0f, 0f, Screen.width, Screen.height), string.Empty, guiStyleCreditsBackgroundA) || PhoneBackButtonPressed())
			{
				bShowCreditsA = false;
				bShowCreditsB = true;
			}
		}
		if (bShowCreditsB)
		{
			if (GUI.Button(new Rect(0f, 0f, Screen.width, Screen.height), string.Empty, guiStyleCreditsBackgroundB) || PhoneBackButtonPressed())
			{
				bShowCreditsB = false;
				bShowFirstGUI = true;
			}
		}
		if (bShowSupportPage)
		{
			DrawSupportPage();
		}
	}
}
