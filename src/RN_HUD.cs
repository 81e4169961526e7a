/*
 * Draws the in-game HUD with Unity's immediate-mode GUI. OnGUI rebuilds every rectangle on each
 * call from a 1024x768 design space through X and Y. It then draws the top bar, the pause button
 * and either the attack dice view or the panel for the current phase, followed by message boxes
 * and the pause menu. The phase panels share one slider: UpdateSliderForReinforcement or
 * UpdateSliderForAttackAndFortify sets its range, and its rounded value feeds the attack, fortify
 * and reinforcement calls on gm. Update advances the event-text timer and the button glow colour,
 * and Start calls Reset to create the text style and the message box manager. Two helper
 * components draw a debug bar and one lamp per living faction in the top bar.
 */
using UnityEngine;
using System;


public class RN_HUD : MonoBehaviour
{

    public RN_HUD_Debug hudDebug;
    public RN_HUD_FactionTurnLamps hudFactionTurnLamps;
    public Color colorDebug;


    /// <summary>
    /// Height of the top bar in 768-unit design space; it is scaled through Y and also handed to
    /// attackDiceHUD in Reset.
    /// </summary>
    public float fUpperSideHeight = 50;

    /// <summary>
    /// Gates the slider pane and the attack, fortify and rapid-attack buttons; the end-turn and
    /// phase buttons do not read it.
    /// </summary>
    bool bAreButtonsLocked = false;

    public Font font;
    public RN_GameManager gm;
    string strWhoseTurn;
    RN_ShiningEffectScript shiningEffect;
    float fButtonBrightness;
    Color colorButtonShining;
    Color whoseTurnColor;

    public Texture hudBackground;
    public Texture texEmpty;
    public Texture texBlack;
    public Texture texBlackAlpha;

    public Texture texMessageBoxBalloon;

    public Texture texReinforcementLeftBack;
    public Texture texReinforcementLeftFront;

    public Texture texPhasesEng;
    public Texture texPhasesTr;
    public Texture texPhaseArrow;

    public Texture texEndPhaseButtonEng;
    public Texture texEndPhaseButtonTr;


    public Texture texBox;
    public Texture texBalloon;
    public Texture texBalloon2;
    public Texture texBalloon3;

    public float backgroundHeightRatio;
    public int iHudBackgroundStartY;

    /// <summary>
    /// Default range until an UpdateSlider method or SetSliderMax replaces it; reinforcement sets
    /// the minimum to 0, attack and fortify to at most 1.
    /// </summary>
    int sliderMax = 10;
    int sliderMin = 1;

    /// <summary>
    /// Raw float slider position; vSliderValueClosestInt is its rounded copy, refreshed in
    /// DrawSliderPane and passed to gm as the troop or dice count.
    /// </summary>
    public float vSliderValue = 0;
    public int vSliderValueClosestInt = 0;
    /// <summary>
    /// Set by the UpdateSlider methods; while false DrawSliderPane draws nothing and reinforcement
    /// leaves the unit's extra troops as they are.
    /// </summary>
    bool bWillDrawSlider = false;

    public RN_PauseMenu pauseMenu;


    /// <summary>
    /// Phase arrow position in design units; Reset puts it at the reinforcement mark, and
    /// UpdatePhaseArrow moves it 0.5 per call between 700 and 730.
    /// </summary>
    float fPhaseArrowCurrentY;
    float fPhaseArrowReinforceY = 700;
    float fPhaseArrowAdvanceY = 730;
    float fPhaseArrowY_Speed = 0.5f;

    RN_HexUnit hexUnitReinforced;

    Rect sliderRect;
    Rect rectPhases;
    Rect rectAdvanceButton;
    Rect rectRapidAttack;
    Rect rectEndTurnButton;

    GUIStyle guiStyle;
    public GUIStyle gsThumb;
    public GUIStyle gsSlider;

    public GUIStyle gsAttackEng;
    public GUIStyle gsAttackTr;

    public GUIStyle gsRapidAttackEng;
    public GUIStyle gsRapidAttackTr;

    public GUIStyle gsFortifyEng;
    public GUIStyle gsFortifyTr;

    /// <summary>
    /// Recomputed in every reinforcement pass from gm.nonUsedExtraTroopsForReinf; only while it is
    /// true does the end-turn button exist and the phase panel react to clicks.
    /// </summary>
    bool bIsAllowedToEndTurn = false;

    string strEventTxt;
    float fEventTxtCurrentTime;
    float fEventTxtDelay; //gösterilecek süre, ona eşit olunca kaybolur
    bool bShowEventTxt = false;

    #region Dizgis
    RN_Dizgi dzgTroopsToReinforceCapitalStart;
    RN_Dizgi dzgTroopsToReinforce;
    RN_Dizgi dzgDiceAmountForAttack;
    RN_Dizgi dzgTroopsToFortify;
    #endregion

    #region MessageBox

    public RN_MessageBoxManager mbManager;

    #endregion


    public GUIStyle guiStyleConf;
    public GUIStyle guiStyleBox;
    public GUIStyle guiStylePause;
    public GUIStyle guiStyleRobotOn;
    public GUIStyle guiStyleRobotOff;


    public bool isGameOn = false;

    /// <summary>
    /// Keeps UpdatePhaseArrow from reopening the advance message box once it has been shown.
    /// </summary>
    bool bIsAdvanceMbShown = false;

    public Rect rectPauseButton;

    public RN_AttackDiceVisualization attackDiceHUD;

    float fAdvanceButtonWidth;
    public float fAdvanceButtonStartX;

    /// <summary>
    /// Lets repeated calls to Reset reuse one RN_MessageBoxManager component instead of adding
    /// another.
    /// </summary>
    bool bMessageManagerCreated = false;

    #region Dizgi-helpers
    /// <summary>
    /// Each Set takes the English text first and the Turkish text second; the slider pane and the
    /// reinforcement panel read the s field of these objects.
    /// </summary>
    void InitDizgis()
    {
        dzgTroopsToReinforce.Set(
            "troops to reinforce",
            " tane robot kaldı"
            );

        dzgTroopsToReinforceCapitalStart.Set(
            "robots to reinforce",
            " adet robot dağıtılacak"
            );

        dzgDiceAmountForAttack.Set(
            "Dice amount for attack",
            "Saldırı için atılacak zar sayısı"
            );

        dzgTroopsToFortify.Set(
            "Robots to fortify  ",
            "Takviye edilecek robot sayısı "
            );
    }
    #endregion

    /// <summary>
    /// OnGUI rebuilds rectAdvanceButton from this value on every pass, so a new start point takes
    /// effect on the next GUI call.
    /// </summary>
    public void UpdateButtonStartPointsFromHelpers(float _fAdvanceButtonStartX)//bu değişkenler lazım oldukça hesaplanıyor
    {
        fAdvanceButtonStartX = _fAdvanceButtonStartX;
    }

    public bool bIsAttackGuiFinished;

    public bool IsAttackGuiFinished()
    {
        return bIsAttackGuiFinished;
    }

    /// <summary>
    /// Clears the finished flag and enables attackDiceHUD; while attackDiceHUD.bIsEnabled is true,
    /// OnGUI draws the dice view instead of any phase panel.
    /// </summary>
    public void StartAttackDiceMode(Color _colorAttacker, Color _colorDefender)
    {
        bIsAttackGuiFinished = false;
        attackDiceHUD.Enable(_colorAttacker, _colorDefender);
    }

    /// <summary>
    /// Only sets the flag polled through IsAttackGuiFinished; attackDiceHUD is left as it is.
    /// </summary>
    public void DisableAttackDiceMode()
    {
        bIsAttackGuiFinished = true;
    }

    public void UnlockButtons()
    {
        bAreButtonsLocked = false;
    }

    /// <summary>
    /// Shows txt in the top bar in place of the whose-turn line. TickEventText hides it once delay
    /// seconds of Update time have passed, so a delay of 0 hides it on the next Update.
    /// </summary>
    public void PrintEventText(string txt, float delay)
    {
        strEventTxt = txt;
        fEventTxtDelay = delay;
        fEventTxtCurrentTime = 0;
        bShowEventTxt = true;
    }

    public void PrintEventText(RN_Dizgi dzg, float delay)
    {
        PrintEventText(dzg.s, delay);
    }

    public void ResetEventText()
    {
        bShowEventTxt = false;
    }

    /// <summary>
    /// Runs from Update, so the timer advances by frame time; a delay of 2 at 60 fps hides the text
    /// after about 120 frames.
    /// </summary>
    void TickEventText()
    {
        if (bShowEventTxt)
        {
            fEventTxtCurrentTime += Time.deltaTime;
            if (fEventTxtCurrentTime >= fEventTxtDelay)
            {
                bShowEventTxt = false;
            }
        }
    }

    public void LockButtons()
    {
        bAreButtonsLocked = true;
    }

    public bool AreButtonsLocked()
    {
        return bAreButtonsLocked;
    }

    public void OpenMessageBox(int messageBoxID, bool bOnlyIfItIsNew)
    {
        mbManager.OpenMessageBox(messageBoxID, bOnlyIfItIsNew);

    }

    public bool CloseMessageBox(int messageBoxID)
    {
        return mbManager.CloseMessageBox(messageBoxID);
    }

    /// <summary>
    /// Maps a 1024-wide design coordinate to pixels, e.g. X(512) is 960 on a 1920-wide screen. With
    /// bKeepAspectRatio it scales by height instead: on 1920x1080, X(90, true) gives 90*1080/768 =
    /// 126.56, so shapes sized this way keep their proportions on wide screens.
    /// </summary>
    public float X(float x_for_1024, bool bKeepAspectRatio = false)
    {
        if (bKeepAspectRatio)
        {
            return Y(x_for_1024);
        }

        return x_for_1024 * Screen.width / 1024f;
    }

    /// <summary>
    /// Maps a 768-high design coordinate to pixels, e.g. Y(690) is about 970 on a 1080-high screen.
    /// </summary>
    public float Y(float y_for_768)
    {
        return y_for_768 * Screen.height / 768f;
    }

    /// <summary>
    /// Runs from DrawPhaseTexture on every OnGUI call. In reinforcement the arrow climbs toward
    /// 700. In other phases it sinks toward 730, and only on arrival, and only for a human player,
    /// does it open the advance message box.
    /// </summary>
    void UpdatePhaseArrow()
    {
        if (gm.currentPhase == (int)RN_GameManager.PHASE.REINFORCEMENT) //reinforce
        {
            if (fPhaseArrowCurrentY > fPhaseArrowReinforceY)
            {
                fPhaseArrowCurrentY -= fPhaseArrowY_Speed;
            }
        }
        else
        {
            if (fPhaseArrowCurrentY < fPhaseArrowAdvanceY)
            {
                fPhaseArrowCurrentY += fPhaseArrowY_Speed;
            }
            else
            {
                if (bIsAdvanceMbShown == false)
                {
                    if (gm.IsAiPlayingNow() == false)
                    {
                        gm.hud.OpenMessageBox(RN_MessageBoxManager.MESSAGEBOX_ADVANCE0, true);
                        bIsAdvanceMbShown = true;
                    }
                }

            }
        }
    }

    /// <summary>
    /// Same formula that OnGUI stores in iHudBackgroundStartY: with a ratio of 0.25 on a 768-pixel
    /// screen the HUD begins at y 576.
    /// </summary>
    public int GetHudStartY()
    {
        return (int)(Screen.height * (1 - backgroundHeightRatio));
    }


    public void SetReinforcedHexUnit(RN_HexUnit hexUnit)
    {
        this.hexUnitReinforced = hexUnit;
    }

    public void SetSliderMax(int _sliderMax)
    {
        this.sliderMax = _sliderMax;
    }

    /// <summary>
    /// Input positions count y from the bottom, while GUI rects count from the top, so y is flipped
    /// before the test. iHudBackgroundStartY and rectAdvanceButton hold what the latest OnGUI call
    /// left; in attack mode that is the raised attack button.
    /// </summary>
    public bool DoesThisPointBelongToHud(Vector3 p)
    {
        p.y = Screen.height - p.y;

        return p.y > iHudBackgroundStartY || rectAdvanceButton.Contains(p);
    }

    float Aspect()
    {
        return gm.rnCamera.camera.aspect;
    }

    public GUIStyle gsTmp;

    void DrawPauseButton()
    {
        // Width X(90, true) and height Y(90) both scale with screen height, so the button stays
        // square; it is drawn at 80% opacity and the colour is then restored.
        rectPauseButton = new Rect(X(10), Y(60), X(90, true), Y(90));
        GUI.color = new Color(1f, 1f, 1f, 0.8f);

        if (GUI.Button(rectPauseButton, string.Empty, guiStylePause))
        {
            gm.Pause();
        }
        GUI.color = new Color(1f, 1f, 1f, 1f);
    }



    /// <summary>
    /// Lets a press anywhere on the padded background set the slider, not only the thin track. x
    /// maps linearly from the track's left edge (sliderMin) to its right edge (sliderMax). With a
    /// track from 100 to 500 and range 1..10, x 300 gives 200*9/400+1 = 5.5, and x 60 gives 0.1,
    /// which is clamped to 1. Without a single touch or a held left mouse button, the value comes
    /// back unchanged.
    /// </summary>
    float DetectOtherSliderPoints(float vSliderValue, float sliderMin, float sliderMax,
        Rect rectSlider, Rect rectBackground)
    {
        Vector2 p = new Vector2();
        p.y = 0;

        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);

            p = touch.position;
        }
        else
        {
            if (Input.GetMouseButton(0))
            {
                p = Input.mousePosition;
            }
            else
            {
                return vSliderValue;
            }

        }

        p.y = Screen.height - p.y;

        if (rectBackground.Contains(p))
        {
            vSliderValue = (p.x - rectSlider.xMin) * (sliderMax - sliderMin)
                / (rectSlider.xMax - rectSlider.xMin);
            vSliderValue += sliderMin;
            vSliderValue = Mathf.Clamp(vSliderValue, sliderMin, sliderMax);

        }

        return vSliderValue;
    }


    /// <summary>
    /// Reads rectPhases and rectEndTurnButton from the same OnGUI pass, which is why both phase
    /// panels draw the phase texture and the end-turn button before calling this.
    /// </summary>
    void DrawSliderPane()
    {
        if (!bWillDrawSlider)
        {
            return;
        }

        if (bAreButtonsLocked == true)
        {
            return;
        }


        Color clrTmp = whoseTurnColor;
        clrTmp.a = 0.95f;
        GUI.color = clrTmp;

        float fSliderWidth = 0;
        float fStart = 0;

        // In reinforcement the track starts at X(270), to the right of the left reinforcement
        // panel, and its width depends on aspect and on whether the phone map is open. In other
        // phases it runs from X(50) up toward the advance button.
        if (gm.currentPhase == (int)RN_GameManager.PHASE.REINFORCEMENT)
        {
            fSliderWidth = rectEndTurnButton.x - X(330);

            fSliderWidth = rectPhases.x - X(320);

            if (Aspect() > 1.599f && !gm.IsPhoneMapOpen()) //3g/4n hariç
            {
                fSliderWidth = rectPhases.x - X(330);
            }
            else
            {
                fSliderWidth = rectEndTurnButton.x - X(450);
            }
            fStart = X(270);
        }
        else

        {
            fSliderWidth = rectAdvanceButton.x - X(120);
            fStart = X(50);
        }

        Rect rectBackground;

        // Aspects above 1.599 get a thinner track and a background widened by a height-scaled
        // amount.
        if (Aspect() > 1.599f) //3g,4n hariç
        {

            sliderRect = new Rect(fStart, Y(715), fSliderWidth, Y(10));

            rectBackground = new Rect(sliderRect.x - X(40), Y(678), fSliderWidth + X(120, true), Y(90));
        }
        else
        {

            sliderRect = new Rect(fStart, Y(715), fSliderWidth, Y(20));

            rectBackground = new Rect(sliderRect.x - X(40), Y(678), fSliderWidth + X(100), Y(90f));
        }

        GUI.Box(rectBackground, string.Empty, guiStyleBox);
        GUI.color = Color.white;

        // While paused the slider is drawn, but neither touch nor mouse moves it; the
        // HorizontalSlider result is not stored, so the value only changes through
        // DetectOtherSliderPoints.
        if (!gm.bIsGamePaused)
        {
            vSliderValue = DetectOtherSliderPoints(vSliderValue, sliderMin, sliderMax, sliderRect, rectBackground);
            GUI.HorizontalSlider(sliderRect, vSliderValue, sliderMin, sliderMax);
        }
        else
        {
            GUI.HorizontalSlider(sliderRect, vSliderValue, sliderMin, sliderMax);
        }

        GUIStyle gsTmp = new GUIStyle();
        gsTmp.alignment = TextAnchor.MiddleCenter;
        gsTmp.fontStyle = FontStyle.Bold;
        gsTmp.font = font;
        gsTmp.normal.textColor = Color.white;

        // Rounded once here and reused for the labels, the reinforcement adjustment and the attack
        // and fortify calls; halves round to even, so 4.5 becomes 4 and 5.5 becomes 6.
        vSliderValueClosestInt = Mathf.RoundToInt(vSliderValue);

        // A single touch inside the track's horizontal span and below its top edge shows a value
        // bubble centred on the finger, just above the background.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.touches[0];
            Vector2 pos = touch.position;
            pos.y = Screen.height - pos.y;

            if (pos.x >= sliderRect.x && pos.x <= sliderRect.xMax
                && pos.y > sliderRect.y)
            {
                float boxWidth = X(120, true);
                float boxHeight = Y(60);

                Rect rectTooltipBox = new Rect(pos.x - boxWidth / 2,
                    rectBackground.y - boxHeight, boxWidth, boxHeight);

                GUI.color = whoseTurnColor;
                GUI.Box(rectTooltipBox, string.Empty, guiStyleBox);

                gsTmp.fontSize = (int)X(40);
                GUI.color = Color.white;
                GUI.Label(
                    rectTooltipBox,
                    vSliderValueClosestInt.ToString(),
                    gsTmp);
            }


        }

        // Opens the REINFORCE3 box whenever the rounded value sits at the maximum, in any phase,
        // with bOnlyIfItIsNew set.
        if (vSliderValueClosestInt == sliderMax)
        {
            gm.hud.OpenMessageBox(RN_MessageBoxManager.MESSAGEBOX_REINFORCE3, true);
        }

        gsTmp.fontSize = (int)Y(30);
        GUI.Label(new Rect(sliderRect.x - X(25, true), sliderRect.y - Y(10), 20, 20)
            , sliderMin.ToString(), gsTmp);
        GUI.Label(new Rect(sliderRect.x + X(15, true) + sliderRect.width, sliderRect.y - Y(10), 20, 20)
            , sliderMax.ToString(), gsTmp);

        GUI.Label(new Rect(sliderRect.x + sliderRect.width / 2, sliderRect.y - Y(25), 20, 20)
            , vSliderValueClosestInt.ToString(), gsTmp);

        // Caption under the track; any phase other than reinforcement and attack falls through to
        // the fortify text.
        string strBelowSlider;
        switch (gm.currentPhase)
        {
            case (int)RN_GameManager.PHASE.REINFORCEMENT:
                strBelowSlider = dzgTroopsToReinforceCapitalStart.s;
                break;
            case (int)RN_GameManager.PHASE.ATTACK:
                strBelowSlider = dzgDiceAmountForAttack.s;
                break;
            default:
                strBelowSlider = dzgTroopsToFortify.s;
                break;
        }

        gsTmp.fontSize = (int)Y(20);
        GUI.Label(
            new Rect(sliderRect.x, sliderRect.y + Y(15), sliderRect.width, 20),
            strBelowSlider, gsTmp);
    }

    /// <summary>
    /// With 5 troops allowed and room for 3 more on the grid, sliderMax becomes 3 and sliderMin 0,
    /// and an extraTroops of 4 starts the slider at 3. A non-positive allowance hides the slider.
    /// </summary>
    public void UpdateSliderForReinforcement(int extraTroops, int allowedExtraTroops, int currentTroopsAmount)
    {
        if (allowedExtraTroops <= 0)
        {
            bWillDrawSlider = false;
            return;
        }

        bWillDrawSlider = true;

        sliderMax = Mathf.Min(allowedExtraTroops, RN_GameManager.MAX_TROOPS_PER_GRID -
            currentTroopsAmount);

        sliderMin = 0;

        vSliderValue = Mathf.Min(extraTroops, sliderMax);
    }

    /// <summary>
    /// The source keeps at least one troop, so 5 troops allow up to 4, further capped by the
    /// destination's free space. sliderMin = min(1, sliderMax) keeps the range ordered when the
    /// destination is full and sliderMax is 0. The slider starts at its maximum, and a source with
    /// 1 or fewer troops hides it.
    /// </summary>
    public void UpdateSliderForAttackAndFortify(int srcTroopsAmount, int dstTroopsAmount)
    {
        if (srcTroopsAmount > 1)
        {
            bWillDrawSlider = true;
            sliderMax = Mathf.Min(
                srcTroopsAmount - 1,
                RN_GameManager.MAX_TROOPS_PER_GRID - dstTroopsAmount);
            sliderMin = Mathf.Min(1, sliderMax);
            vSliderValue = sliderMax;
        }
        else
        {
            bWillDrawSlider = false;
        }
    }
    /// <summary>
    /// The phase texture comes first and is still drawn on AI turns; the end-turn button and the
    /// slider follow only for a human player.
    /// </summary>
    void GuiForAttackAndFortifyPhase(bool bIsAttackMode)
    {
        DrawPhaseTexture();

        if (gm.IsAiPlayingNow()) { return; }

        DrawEndTurnButton();

        if (gm.inputManager.IsAbleToAttackOrFortify())
        {
            DrawSliderPane();
            GUI.color = colorButtonShining;

            GUI.color = Color.white;


            // OnGUI rebuilds rectAdvanceButton before each call, so these shifts do not pile up.
            // On 1024x768 the rapid-attack button takes the old spot raised by 28 (y 662, height
            // 168/1.6 = 105), and the attack button moves up 70+35 to y 585.
            if (bIsAttackMode)
            {
                rectRapidAttack = new Rect(rectAdvanceButton);
                rectAdvanceButton.y -= rectAdvanceButton.height + Y(35);
                rectRapidAttack.y -= Y(28);
                rectRapidAttack.height = rectRapidAttack.width / 1.6f;



                // Clicks do nothing while buttons are locked or the game is paused; either button
                // also closes the ATTACK0 message box.
                if (!bAreButtonsLocked && !gm.bIsGamePaused)
                {
                    if (GUI.Button(rectAdvanceButton, string.Empty,
                        RN_Language.IsEnglish() ? gsAttackEng : gsAttackTr))
                    {
                        gm.StartAttack(
                            gm.inputManager.hexUnitSrcId,
                           gm.inputManager.hexUnitDstId,
                             vSliderValueClosestInt,
                             false
                            );

                        gm.hud.CloseMessageBox(RN_MessageBoxManager.MESSAGEBOX_ATTACK0);
                    }

                    if (GUI.Button(rectRapidAttack, string.Empty,
                        RN_Language.IsEnglish() ? gsRapidAttackEng : gsRapidAttackTr))
                    {
                        gm.RapidAttack(
                            gm.inputManager.hexUnitSrcId,
                            gm.inputManager.hexUnitDstId);

                        gm.hud.CloseMessageBox(RN_MessageBoxManager.MESSAGEBOX_ATTACK0);
                    }
                }


            }//attack mode
            else
            {

                if (!bAreButtonsLocked && !gm.bIsGamePaused)
                {
                    // Hands the selected source and destination ids and the rounded slider value
                    // to gm.CalculateFortify, then closes the FORTIFY0 box.
                    if (GUI.Button(rectAdvanceButton, string.Empty,
                    RN_Language.IsEnglish() ? gsFortifyEng : gsFortifyTr))
                    {
                        gm.CalculateFortify(gm.inputManager.hexUnitSrcId,
                                        gm.inputManager.hexUnitDstId, vSliderValueClosestInt);

                        gm.hud.CloseMessageBox(RN_MessageBoxManager.MESSAGEBOX_FORTIFY0);
                    }
                }


            }//fortify mode



        }//if is able

        GUI.color = Color.white;
    }


    void GuiForReinforcementPhase()
    {
        GUIStyle gsTmp = new GUIStyle();
        gsTmp.fontStyle = FontStyle.Bold;


        DrawPhaseTexture();

        if (gm.IsAiPlayingNow()) { return; }

        DrawEndTurnButton();

        GUI.color = Color.white;

        // Left panel: a back texture in plain white, a front texture tinted with the current
        // faction colour, then the unplaced troop count and its caption.
        GUI.DrawTexture(new Rect(0, Y(638), X(240, true), Y(130)),
            texReinforcementLeftBack, ScaleMode.StretchToFill);


        GUI.color = whoseTurnColor;
        GUI.DrawTexture(new Rect(0, Y(638), X(240, true), Y(130)),
            texReinforcementLeftFront, ScaleMode.StretchToFill);
        GUI.color = Color.white;

        GUIStyle gsBig = new GUIStyle();
        gsBig.normal.textColor = Color.white;
        gsBig.fontSize = (int)X(70, true);
        gsBig.font = font;

        GUI.Label(new Rect(X(45), Y(660), 200, 200), "" + gm.nonUsedExtraTroopsForReinf, gsBig);

        gsBig.fontSize = (int)X(18, true);
        GUI.Label(new Rect(X(10), Y(740), 200, 200), "" + dzgTroopsToReinforce.s, gsBig);

        if (gm.inputManager.IsAbleToReinforce())
        {

            DrawSliderPane();

            // Relies on SetReinforcedHexUnit having supplied the unit. The gap between the unit's
            // extra troops and the slider goes back to the shared pool: a unit holding 4 with the
            // slider at 2 returns 2 and keeps 2, while a slider at 6 takes 2 from the pool.
            int iNonUsed = hexUnitReinforced.extraTroops - vSliderValueClosestInt;
            if (iNonUsed != 0 && bWillDrawSlider)
            {
                gm.nonUsedExtraTroopsForReinf += iNonUsed;
                hexUnitReinforced.SetExtraTroops(vSliderValueClosestInt);
            }
        }

        // Ending the turn is allowed only once the pool of unplaced troops is 0 or below.
        bIsAllowedToEndTurn = (gm.nonUsedExtraTroopsForReinf <= 0);

    }


    /// <summary>
    /// Does nothing while paused. In reinforcement it closes REINFORCE3, calls gm.EndReinforcement
    /// and clears the event text; in any other phase it ends the current faction's turn.
    /// </summary>
    void PressEndTurnButton()
    {
        if (!gm.bIsGamePaused)
        {
            if (gm.currentPhase == (int)RN_GameManager.PHASE.REINFORCEMENT) //reinforce
            {
                gm.hud.CloseMessageBox(RN_MessageBoxManager.MESSAGEBOX_REINFORCE3);
                gm.EndReinforcement();
                gm.hud.ResetEventText();
            }
            else
            {
                gm.EndTurnForCurrentFaction();
            }
        }
    }

    /// <summary>
    /// Anchored to the bottom-right corner. Only when ending is allowed is a clickable button
    /// created, tinted with the glow colour; otherwise the label is drawn at 70% opacity with
    /// nothing to click. The label texture is drawn after the texEmpty button, so it sits on top.
    /// </summary>
    void DrawEndTurnButton()
    {
        float width = X(200, true);
        float height = Y(76.5f);

        rectEndTurnButton = new Rect(Screen.width - width - X(3), Screen.height - height - Y(2), width, height);
        if (bIsAllowedToEndTurn)
        {
            GUI.color = colorButtonShining;
            if (GUI.Button(rectEndTurnButton, texEmpty))
            {
                PressEndTurnButton();
            }
        }
        else
        {
            GUI.color = new Color(1f, 1f, 1f, 0.7f);
        }
        GUI.DrawTexture(rectEndTurnButton,
            RN_Language.IsEnglish() ? texEndPhaseButtonEng : texEndPhaseButtonTr);
        GUI.color = Color.white;
    }

    /// <summary>
    /// Sits directly above the end-turn button: its height Y(89) is taken twice from the bottom,
    /// less Y(6). Clicking it ends the turn under the same condition as the end-turn button, and
    /// only for a human player. The arrow is drawn 85 design units above fPhaseArrowCurrentY, so
    /// between 615 and 645.
    /// </summary>
    void DrawPhaseTexture()
    {
        Color clrTransparent = Color.white;
        clrTransparent.a = 0.85f;

        GUI.color = clrTransparent;

        float width = X(200, true);
        float height = Y(89);

        int d1Y = -10;
        d1Y = -85;
        rectPhases = new Rect(Screen.width - width - X(3), Screen.height - height * 2 + Y(6), width, height);

        if (GUI.Button(rectPhases, texEmpty))
        {
            if (bIsAllowedToEndTurn && !gm.IsAiPlayingNow())
            {
                PressEndTurnButton();
            }
        }

        GUI.DrawTexture(rectPhases,
            RN_Language.IsEnglish() ? texPhasesEng : texPhasesTr, ScaleMode.StretchToFill);


        UpdatePhaseArrow();
        GUI.DrawTexture(new Rect(rectPhases.x + X(9), Y((int)fPhaseArrowCurrentY + d1Y), X(20, true), Y(24)), texPhaseArrow, ScaleMode.StretchToFill);
        GUI.color = Color.white;
    }

    /// <summary>
    /// In debug mode the debug component draws its own bar, and the lamps and turn text are
    /// skipped. Otherwise the faction-coloured bar shows the event text while one is active, else
    /// the whose-turn text, and the lamps are drawn at the bar's height. guiStyle comes from Reset.
    /// </summary>
    void DrawUpperSide()
    {
        if (gm.bIsDebug)
        {
            hudDebug.Draw();
            return;
        }

        float height = Y(fUpperSideHeight);
        GUI.color = whoseTurnColor;

        GUI.DrawTexture(new Rect(0, 0, Screen.width + 1, height), hudBackground, ScaleMode.ScaleAndCrop);

        GUI.color = Color.white;
        guiStyle.normal.textColor = new Color(1f, 1f, 1f, 0.9f);
        guiStyle.fontSize = (int)X(30);

        string t = string.Empty;

        if (bShowEventTxt)
        {
            t = strEventTxt;
        }
        else
        {
            t = strWhoseTurn;
        }
        hudFactionTurnLamps.Draw(height);

        GUI.Label(new Rect(X(15), Y(0), 100, 20), t, guiStyle);
    }

    /// <summary>
    /// Call order sets stacking: the top bar, pause button and phase panel first, then message
    /// boxes and the pause menu over them. Those last two are drawn even when isGameOn is false.
    /// </summary>
    void OnGUI()
    {
        iHudBackgroundStartY =
            (int)(Screen.height * (1 - backgroundHeightRatio));




        if (gsSlider.name == string.Empty)
        {
            gsThumb = new GUIStyle(GUI.skin.horizontalSliderThumb);
        }

        if (isGameOn)
        {
            GUI.contentColor = Color.white;
            DrawUpperSide();
            DrawPauseButton();

            if (attackDiceHUD.bIsEnabled)
            {
                attackDiceHUD.Draw();
            }
            else
            {
                // Rebuilt on each call from fAdvanceButtonStartX before the phase panels use and
                // move it.
                fAdvanceButtonWidth = X(168, true);

                rectAdvanceButton = new Rect(fAdvanceButtonStartX, Y(690), fAdvanceButtonWidth, Y(70));

                switch (gm.currentPhase)
                {
                    case (int)RN_GameManager.PHASE.ATTACK:
                        GuiForAttackAndFortifyPhase(true);
                        break;

                    case (int)RN_GameManager.PHASE.FORTIFY:
                        GuiForAttackAndFortifyPhase(false);
                        break;

                    case (int)RN_GameManager.PHASE.REINFORCEMENT:
                        GuiForReinforcementPhase();
                        break;
                }//switch
            }
        }

        if (mbManager != null)
        {
            mbManager.DrawCurrent();
        }

        if (gm.bIsGamePaused)
        {
            pauseMenu.GuiForPauseMenu();

        }
    }



    /// <summary>
    /// Must run before the first OnGUI, which uses guiStyle. It returns the phase arrow to the
    /// reinforcement mark and adds the message box manager only on the first call; the tutorial
    /// flag then enables or disables that manager.
    /// </summary>
    public void Reset(bool _isTutorialOn)
    {
        guiStyle = new GUIStyle();
        guiStyle.font = font;
        guiStyle.fontSize = 16;

        fPhaseArrowCurrentY = fPhaseArrowReinforceY;

        if (!bMessageManagerCreated)
        {
            mbManager = gameObject.AddComponent("RN_MessageBoxManager") as RN_MessageBoxManager;
            mbManager.RN_Init(this);
            bMessageManagerCreated = true;
        }

        attackDiceHUD.Init(this, fUpperSideHeight);
        if (!_isTutorialOn)
        {
            mbManager.Disable();
        }
        else
        {
            mbManager.Enable();
        }
    }

    #region Start,Update
    // Use this for initialization
    void Start()
    {
        colorDebug = new Color(0, 0, 0);
        Reset(false);
        // Added by name at start; Update reads its brightness each frame to make the glow colour
        // for the end-turn button.
        shiningEffect = gameObject.AddComponent("RN_ShiningEffectScript") as RN_ShiningEffectScript;

        InitDizgis();
    }

    // Update is called once per frame
    void Update()
    {
        TickEventText();

        fButtonBrightness = shiningEffect.CurrentBrightness();
        colorButtonShining = RN_Common.ColorFromBrightness(fButtonBrightness);
    }
    #endregion


    /// <summary>
    /// id is zero-based, so id 0 reads "It is Player 1's turn." The "(AI) " tag depends on
    /// gm.IsAiPlayingNow at call time. The faction colour is stored with full alpha for the top bar
    /// and slider tints, and the lamps get the same id.
    /// </summary>
    public void UpdateWhoseTurnNow(int id, RN_Faction faction)
    {
        if (RN_Language.IsEnglish())
        {
            strWhoseTurn = "It is Player " + (id + 1).ToString() + "'s ";

            if (gm.IsAiPlayingNow())
            {
                strWhoseTurn += "(AI) ";
            }
            strWhoseTurn += "turn.";
        }
        else
        {
            strWhoseTurn = "Sıra " + (id + 1).ToString() + ". oyuncuda ";
            if (gm.IsAiPlayingNow())
            {
                strWhoseTurn += "(AI) ";
            }
        }

        whoseTurnColor = faction.normalColor;
        whoseTurnColor.a = 1;

        hudFactionTurnLamps.UpdateWhoseTurn(id);
    }
}

/// <summary>
/// Replaces the top bar in debug mode with the HUD background and a single text line held in
/// debugLine.
/// </summary>
public class RN_HUD_Debug : MonoBehaviour
{
    public RN_HUD hud;
    public RN_GameManager gm;
    public string debugLine;


    GUIStyle gs;

    /// <summary>
    /// Uses the owning HUD's scaling and bar height, so it covers the same area as the normal top
    /// bar.
    /// </summary>
    public void Draw()
    {
        GUI.DrawTexture(
            new Rect(0, 0, Screen.width + 1, hud.Y(hud.fUpperSideHeight)),
            hud.hudBackground
            );

        GUI.Label(
            new Rect(hud.X(15), hud.Y(6), 100, 20),
            debugLine,
            gs
            );

    }

    // Use this for initialization
    void Start()
    {
        // The font size is fixed from the screen height when Start runs, so hud must be assigned
        // by then, and later resizes are not followed.
        debugLine = "Unassigned debug line";
        gs = new GUIStyle();
        gs.fontSize = (int)hud.Y(25);
    }

    // Update is called once per frame
    void Update()
    {

    }
}

/// <summary>
/// Draws one lamp per living faction at the right end of the top bar and lights the one whose turn
/// it is.
/// </summary>
public class RN_HUD_FactionTurnLamps : MonoBehaviour
{

    public Texture[] texLampOn;
    /// <summary>
    /// Indexed by faction position and allocated to MAX_FACTIONS in Start, so RN_Init,
    /// UpdateDefeatedFaction and Draw need Start to have run first.
    /// </summary>
    int[] factionIDs;
    int[] colorIDs;
    bool[] baIsFactionAlive;

    int factionsAmount;
    int whoseTurn;

    public RN_ShiningEffectScript shiningEffect;


    // Use this for initialization
    void Start()
    {
        factionIDs = new int[RN_GameManager.MAX_FACTIONS];
        colorIDs = new int[RN_GameManager.MAX_FACTIONS];
        baIsFactionAlive = new bool[RN_GameManager.MAX_FACTIONS];
        whoseTurn = -1;

        for (int i = 0; i < RN_GameManager.MAX_FACTIONS; i++)
        {
            factionIDs[i] = -1;
            baIsFactionAlive[i] = true;

        }
    }

    /// <summary>
    /// Copies ids and colour ids until the first faction whose id is -1, so the list needs a -1
    /// entry or at least MAX_FACTIONS entries; three factions followed by a -1 give a
    /// factionsAmount of 3.
    /// </summary>
    public void RN_Init(RN_Faction[] _factionsList)
    {
        int i;
        for (i = 0; i < RN_GameManager.MAX_FACTIONS; i++)
        {
            if (_factionsList[i].id == -1)
            {
                break;
            }

            factionIDs[i] = _factionsList[i].id;
            colorIDs[i] = _factionsList[i].iColorID;
        }

        factionsAmount = i;
    }

    /// <summary>
    /// The id is used directly as a position index, the same index that Draw compares with
    /// whoseTurn.
    /// </summary>
    public void UpdateDefeatedFaction(int defeatedFactionID)
    {
        baIsFactionAlive[defeatedFactionID] = false;
    }

    public void UpdateWhoseTurn(int _whoseTurn)
    {
        whoseTurn = _whoseTurn;
    }

    /// <summary>
    /// Lamps are squares of side fBottom, laid leftward from the right screen edge. Factions are
    /// walked from last to first, so the first faction ends up leftmost, and defeated ones leave no
    /// gap. At width 1024 and side 50, three factions sit at x 874, 924 and 974; with the middle
    /// one defeated, the others sit at 924 and 974.
    /// </summary>
    public void Draw(float fBottom)
    {
        int i, j;

        float lh = fBottom;
        Rect r = new Rect(Screen.width, 0, lh, fBottom);

        for (i = 0; i < factionsAmount; i++)
        {
            j = factionsAmount - i - 1;

            if (!baIsFactionAlive[j])
            {
                continue;
            }

            r.x -= lh;

            // The current faction's lamp takes the pulsing colour; the rest stay at the effect's
            // minimum brightness.
            if (whoseTurn == j)
            {
                GUI.color = shiningEffect.CurrentColor();
                GUI.DrawTexture(r, texLampOn[colorIDs[j]]);
            }
            else
            {
                GUI.color = RN_Common.ColorFromBrightness(shiningEffect.MIN_BRIGHTNESS);
                GUI.DrawTexture(r, texLampOn[colorIDs[j]]);
            }


        }

        // Restores GUI.color so later HUD drawing is not tinted.
        GUI.color = Color.white;

    }

    // Update is called once per frame
    void Update()
    {

    }
}
