/*
 * Draws the pause screen and its settings panel with immediate-mode GUI, and holds the
 * quit-confirmation dialog. GuiForPauseMenu is the entry point: it darkens the whole screen, then
 * either shows the dialog when bIsAboutToQuit is set or draws the panel through DrawSettings and
 * places Main Menu and Resume buttons under it. Each switch reads its value from the game manager
 * or its sound and music managers and flips it on click, so the panel keeps no setting state of
 * its own. The Main Menu button only raises bIsAboutToQuit; the dialog then restarts the game or
 * clears the flag again.
 */
using UnityEngine;

public class RN_PauseMenu : RN_UiBase {
    public RN_HUD hud;
    public RN_GameManager gm;
    
    public Texture texPauseMenuBackground;
    
    public Texture texQuitConfirmationBgEng;
    public Texture texQuitConfirmationBgTr;
    
    public Texture texTransparent;
    
    public GUIStyle guiStyleText;//for label
    
    public GUIStyle gs;
    public GUIStyle gsButton;    //for buttons
    public GUIStyle gsOn,gsOff; //for on switch and off switch
    
    public GUIStyle gsResume,gsMainMenu,
                    gsQuit,gsCancelQuit;//for finish ui buttons
    
    public GUIStyle gsBackArrow,gsForwardArrow;
    
    /// <summary>
    /// Selects what GuiForPauseMenu draws: true shows only the quit dialog, false the settings and
    /// buttons. The Main Menu button sets it and the dialog's cancel button clears it.
    /// </summary>
    public bool bIsAboutToQuit;
    
    public Texture2D[] texQualitySettings;
    /// <summary>
    /// Labels for the six quality levels, indexed directly by gm.CurrentQuality(), so index 0 is
    /// the lowest level and 5 the highest; the arrow buttons treat 0 and 5 as the ends of the
    /// range.
    /// </summary>
    public RN_Dizgi[] dzgQualities;
    
    /// <summary>
    /// Label texts for the setting rows and menu buttons; InitDizgis fills them, rows read their s
    /// field and buttons pass them to Button.
    /// </summary>
    RN_Dizgi dzgMusic,dzgSound,dzgTrees,dzgInstantAi,dzgQuality,dzgTutorial;
    RN_Dizgi dzgMainMenu,dzgResume,dzgQuit;
	
    public RN_PauseMenu() {}
    
    /// <summary>
    /// Calls Set on every label with an English text and a Turkish text, first the six quality
    /// names and then the row and button labels.
    /// </summary>
    void InitDizgis() {
        // Qualities
        dzgQualities = new RN_Dizgi[6];

        dzgQualities[0].Set("FASTEST","EN HIZLI");
        dzgQualities[1].Set("FAST"   ,"HIZLI"   );
        dzgQualities[2].Set("SIMPLE" ,"BASİT"   );
        dzgQualities[3].Set("GOOD"   ,"İYİ"     );
        dzgQualities[4].Set("BEAUTIFUL","GÜZEL"   );
        dzgQualities[5].Set("FANTASTIC","FANTASTİK");

        //Rest
        dzgInstantAi.Set("INSTANT AI","HIZLI YAPAY ZEKA");
        dzgMusic.Set("MUSIC","MÜZİK" );
        dzgSound.Set("SOUND","SES" );
        dzgTutorial.Set("TUTORIAL","TUTORIAL" );
        dzgTrees.Set("TREES","AĞAÇLAR" );
        dzgQuality.Set("VIDEO QUALITY","GÖRÜNTÜ KALİTESİ");

        dzgResume.Set("RESUME","DEVAM ET" );
        dzgMainMenu.Set("MAIN MENU","ANA MENÜ" );
        dzgQuit.Set("QUIT","ÇIK" );
    }
    
    /// <summary>
    /// Flips the game manager's instant AI flag on click; the on or off style reflects the value
    /// read before the click, so the new state shows on the next GUI pass.
    /// </summary>
    public void DrawInstantAiSwitchButton(Rect rect) {
        if (GUI.Button(rect,string.Empty, gm.IsInstantAiOn()? gsOn : gsOff)) {
            gm.SetAiInstantOrNot(!gm.IsInstantAiOn());
        }
    }
    
    #region Quality
    /// <summary>
    /// Draws the left arrow, tinted to 30% alpha at the lowest level 0. On click Unity drops one
    /// quality level, applying expensive changes too, and the resulting level is stored under the
    /// Quality player pref.
    /// </summary>
    public void DrawQualityDecreaseButton(Rect rect, int currentQuality, Color cOpaque) {
        if (currentQuality==0)
            GUI.color = new Color(1f,1f,1f,0.3f);
        if (GUI.Button(rect,string.Empty,gsBackArrow)) {
            QualitySettings.DecreaseLevel(true);
            PlayerPrefs.SetInt("Quality",QualitySettings.GetQualityLevel());
        }
        // GUI.color tints every control drawn after it, so it is set back to the caller's colour
        // whether or not the arrow was dimmed.
        GUI.color = cOpaque;
    }
    public void DrawQualityIncreaseButton(Rect rect, int currentQuality, Color cOpaque) {
        // Mirrors the decrease button, dimmed instead at level 5, the last index of dzgQualities.
        if (currentQuality==5)
            GUI.color = new Color(1f,1f,1f,0.3f);
        if (GUI.Button(rect,string.Empty,gsForwardArrow)) {
            QualitySettings.IncreaseLevel(true);
            PlayerPrefs.SetInt("Quality",QualitySettings.GetQualityLevel());
        }
        GUI.color = cOpaque;
    }
    /// <summary>
    /// Lays out one row from left to right: decrease arrow, the current level's name drawn as a
    /// button, then increase arrow, each separated by fSpace. It also sets gsButton.fontSize, which
    /// the menu and dialog buttons copy, so it has to run before them at least once.
    /// </summary>
    public void DrawQualitySettings(float fLeftX, float fTopY , Color cOpaque) {
        int iQuality = gm.CurrentQuality();

        Rect rect = new Rect(
            fLeftX +X(0f,true),
            fTopY-Y(5f),
            X(52f,true),
            Y(63f)
        );
        DrawQualityDecreaseButton(rect, iQuality,cOpaque);

        float fSpace = X(10f,true);
        // The name box starts as a copy of the arrow rect, then is moved right past the arrow plus
        // the gap, widened and raised slightly.
        Rect rectQualityName = rect;
        rectQualityName.x = rect.x+rect.width+fSpace;
        rectQualityName.width = X(209f,true);
        rectQualityName.height = Y(65f);
        rectQualityName.y -= Y(5f);

        gsButton.fontSize =(int) Y(32f);
        Button(gsButton,rectQualityName,dzgQualities[iQuality]);

        // The increase arrow reuses the arrow rect moved past the name box plus the same gap, so
        // both arrows share size and height.
        rect.x = rectQualityName.xMax+fSpace;

        DrawQualityIncreaseButton(rect, iQuality,cOpaque);
    }
    #endregion

    public void DrawSoundSwitchButton(Rect rect) {
        if (GUI.Button(rect,string.Empty, gm.soundManager.IsSoundEnabled()? gsOn : gsOff)) {
            gm.soundManager.SetSoundAvailability(!gm.soundManager.IsSoundEnabled());
        }
    }
    public void DrawMusicSwitchButton(Rect rect) {
        if (GUI.Button(rect,string.Empty, gm.musicManager.IsMusicEnabled()? gsOn : gsOff)) {
            gm.musicManager.SetMusicAvailability(!gm.musicManager.IsMusicEnabled());
        }
    }
    public void DrawTreeSwitchButton(Rect rect) {
        if (GUI.Button(rect,string.Empty, gm.bAreTreesVisible? gsOn : gsOff)) {
            gm.SwitchTreeVisibility();
        }
    }
    /// <summary>
    /// On the pause screen the HUD's mbManager is also enabled or disabled to match the tutorial
    /// flag as read after the switch.
    /// </summary>
    public void DrawTutorialSwitchButton(Rect rect,bool bIsInGame = false) {
        if (GUI.Button(rect,string.Empty, !gm.bIsTutorialOn? gsOff : gsOn)) {
            gm.SwitchTutorialMode();
            if (bIsInGame) {
                hud.mbManager.SetEnabled(gm.bIsTutorialOn);
            }
        }
    }
    public void DrawMainMenuButton(Rect rect) {
        // Copies the font size last set in DrawQualitySettings so these buttons match the quality
        // name's text.
        gsMainMenu.fontSize = gsButton.fontSize;
        // Only raises the flag; the dialog appears on the next call of GuiForPauseMenu.
        if (Button(gsMainMenu,rect,dzgMainMenu)) {
            bIsAboutToQuit = true;
        }
    }

    void DrawResumeButton(Rect rect) {
        gsResume.fontSize = gsButton.fontSize;
        if (Button(gsResume,rect,dzgResume)) {
            // Resuming is done by clearing the game manager's pause flag.
            gm.bIsGamePaused = false;
        }
    }

    /// <summary>
    /// Draws the dialog background for the current language, centred horizontally, with the two
    /// buttons placed symmetrically: the confirm button ends and the cancel button starts the same
    /// distance from Screen.width/2.
    /// </summary>
    public void DrawQuitConfirmation() {
        float width = X(542f,true);
        Rect rectDialog = new Rect((Screen.width-width)/2f,Y(400f), width, Y(259f));
        GUI.DrawTexture(rectDialog,RN_Language.IsEnglish()? texQuitConfirmationBgEng : texQuitConfirmationBgTr );
        
        float buttonWidth = X(185f,true);
        Rect rectButton = new Rect( Screen.width/2f-buttonWidth-X(40f,false), rectDialog.y+Y(157f),
                            buttonWidth, Y(57f) );
        DrawQuitOkayButton(rectButton);
        rectButton = new Rect( Screen.width/2f+                    X(40f,false), rectDialog.y+Y(157f),
                    buttonWidth, Y(57f) );
        DrawQuitCancelButton(rectButton);
        
    }

    /// <summary>
    /// Confirming restarts the game through the game manager.
    /// </summary>
    public void DrawQuitOkayButton(Rect rect) {
        gsQuit.fontSize = gsButton.fontSize;
        if (Button(gsQuit,rect,dzgQuit)) {
            gm.RestartGame();
        }
    }
    /// <summary>
    /// Cancel reuses the Resume style and label; clearing bIsAboutToQuit brings the settings panel
    /// back on the next pass.
    /// </summary>
    public void DrawQuitCancelButton(Rect rect) {
        gsResume.fontSize = gsButton.fontSize;
        if (Button(gsResume,rect,dzgResume)) {
            bIsAboutToQuit = false;
        }
    }

    /// <summary>
    /// Draws the panel centred horizontally and returns its rect so the caller can place buttons
    /// relative to it. Each of the six rows puts a right-aligned label in the left half and its
    /// control to the right, and after each row both label and switch move down by the same step
    /// fDifferenceY.
    /// </summary>
    public Rect DrawSettings(bool bIsPauseScreen) {
        float totalWidth = X(1000f,false);

        Rect whole = new Rect(
            (Screen.width-totalWidth)/2f,
            Y(100f),
            totalWidth,
            Y(550f)
        );

        // The pause screen needs room under the rows for its two buttons, so the panel is made
        // taller there.
        if (bIsPauseScreen==true) {
            whole.height += Y(90f);
        }

        Rect rectLabel = new Rect(   whole.x,
                                            whole.y +Y(20f),
                                            totalWidth/2f, Y(55f));
        GUI.DrawTexture(whole, texTransparent);
        
        // Sound
        guiStyleText.alignment = TextAnchor.MiddleRight;
        // Alignment and size are changed on the shared label style and stay that way for every
        // later label.
        guiStyleText.fontSize = (int) X(35f,true);
        GUI.Label(rectLabel,dzgSound.s,guiStyleText);

        // Switches are positioned from the label column's right edge, the panel's horizontal
        // middle.
        float fSwitchOffsetX = rectLabel.xMax;

        Rect rSwitch = new Rect(
            fSwitchOffsetX+X(110,true),
            rectLabel.y+Y(6f),
            X(97f,true),
            Y(55f)
        );
        DrawSoundSwitchButton(rSwitch);
        float fDifferenceY = Y(87f);
        rSwitch.y+=fDifferenceY;

        // Music
        rectLabel.y+=fDifferenceY;
        GUI.Label(rectLabel,dzgMusic.s,guiStyleText);

        DrawMusicSwitchButton(rSwitch);
        rSwitch.y+=fDifferenceY;
        
        // Trees
        rectLabel.y+=fDifferenceY;
        GUI.Label(rectLabel,dzgTrees.s,guiStyleText);

        DrawTreeSwitchButton(rSwitch);
        rSwitch.y+=fDifferenceY;
        
        // Tutorial
        rectLabel.y+=fDifferenceY;
        GUI.Label(rectLabel,dzgTutorial.s,guiStyleText);
        DrawTutorialSwitchButton(rSwitch,bIsPauseScreen);
        rSwitch.y+=fDifferenceY;

        // Quality
        rectLabel.y+=fDifferenceY;

        GUI.Label(rectLabel,dzgQuality.s,guiStyleText);
        // The quality row is wider than a switch, so it takes only its left edge from the label
        // column and its top from rSwitch.
        DrawQualitySettings(fSwitchOffsetX,rSwitch.y,Color.white);
        rSwitch.y+=fDifferenceY;

        // Instant AI
        rectLabel.y+=fDifferenceY;

        GUI.Label(rectLabel,dzgInstantAi.s,guiStyleText);
        
        DrawInstantAiSwitchButton(rSwitch);
        return whole;
    }

    /// <summary>
    /// Draws the whole pause screen for one GUI pass; while the quit flag is set, only the darkened
    /// screen and the dialog are drawn.
    /// </summary>
    public void GuiForPauseMenu() {
        GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height) , hud.texBlackAlpha);
        
        if (bIsAboutToQuit==true) {
            DrawQuitConfirmation();
            return;
        }
        
        Rect rectWholebox = DrawSettings(true);
        
        float buttonWidth = X(237f,true);
        float buttonHeight = Y(73f);
        float fSpaceBetween = X(100f,true);

        // Centres the two buttons as a pair on the panel: Main Menu ends half a gap left of
        // centre, and Resume, moved by one width plus the gap, starts half a gap right of it. With
        // a centre of 960, width 200 and gap 100 they span 710–910 and 1010–1210.
        float buttonX = (rectWholebox.center.x)-buttonWidth-fSpaceBetween/2f;

        float fSpaceFromBottom = X(35f,true);

        // Uses the panel's unextended height, so on the pause screen the buttons sit at the top of
        // the extra strip DrawSettings added.
        float settingsBoxHeight = Y(550f);

        Rect button = new Rect(buttonX,
                            rectWholebox.y+settingsBoxHeight,
                            buttonWidth,
                            buttonHeight);
        DrawMainMenuButton(button );

        button.x += buttonWidth+fSpaceBetween;
        DrawResumeButton(button);
        // Leaves GUI.color white for anything drawn after the menu.
        GUI.color = Color.white;
    }

    /// <summary>
    /// Labels are filled here, so the menu should not be drawn before Start has run.
    /// </summary>
    void Start() {
        InitDizgis();
    }

    void Update() {
    }
}
