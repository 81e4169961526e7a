/*
 * Runs a turn-based territory game on a hexagon map. It builds the board, hands out land and
 * troops to factions, and steps each faction through reinforcement, attack and fortify phases.
 * RN_Start sets a match up in a fixed order; after that, input, HUD and AI objects drive play
 * through SetPhase, StartAttack, RapidAttack, CalculateFortify, EndReinforcement and
 * EndTurnForCurrentFaction. Land hexes are the first landsAmount entries of hexUnits, and every
 * rule reads ownership from their factionID. An attack is split between CalculateAttack, which
 * rolls dice into the shared attackDiceResult, and ExecuteAttackResult, which applies it, while
 * Update advances attackEventPhase between the two.
 */
using UnityEngine;
using System.Collections.Generic;


public class RN_GameManager : MonoBehaviour
{
    /// <summary>
    /// When set in the inspector, Start skips the menu and launches a phone-map match built from
    /// DebugFactionList.
    /// </summary>
    public bool bIsDebug;

    #region CONSTANTS
    /// <summary>
    /// Fixed size of the palette and faction arrays; InitFactions stops at this count even when no
    /// -1 id appears.
    /// </summary>
    public static readonly int MAX_FACTIONS = 8;
    /// <summary>
    /// Cap on attacker dice. RapidAttack rolls at most this many, and the attack slider is capped
    /// at one more (4), matching RapidAttack's rule of keeping one troop on the source hex.
    /// </summary>
    public static readonly int MAX_DICE = 3;

    public static float normalFactionColorAlpha = 0.6f;
    public static float hilightedFactionColorAlpha = 0.9f;

    /// <summary>
    /// Phase numbers stored in currentPhase; the PHASE enum below mirrors them so either form can
    /// be compared.
    /// </summary>
    public const int PHASE_REINFORCE = 0;
    public const int PHASE_ATTACK = 1;
    public const int PHASE_FORTIFY = 2;
    public enum PHASE { REINFORCEMENT = PHASE_REINFORCE, ATTACK = PHASE_ATTACK, FORTIFY = PHASE_FORTIFY }

    /// <summary>
    /// Highest hex level. SetHexUnitLevels raises levels only up to this, and levels 1 to 3 are the
    /// ones AverageTroopsForThisGridLevel maps.
    /// </summary>
    public const int MAX_GRID_LEVEL = 3;
    public const int MAX_TROOPS_PER_GRID = 999;
    /// <summary>
    /// Floor for a turn's reinforcements: CreateReinforcementTroops never hands out fewer than
    /// this, even to a faction marked to fail.
    /// </summary>
    public const int MIN_EXTRA_TROOPS = 3;

    /// <summary>
    /// Hex ids at the two ends of a map link. StartAttack compares attacker and defender ids with
    /// them and picks the Russia id by map: 65 on the normal map and 35 on the phone map.
    /// </summary>
    public const int USA_RUSSIA_CONNECTION_USA = 0;
    public const int USA_RUSSIA_CONNECTION_RUSSIA_NORMAL = 65;
    public const int USA_RUSSIA_CONNECTION_RUSSIA_PHONE = 35;
    #endregion
    #region LEVELS

    /// <summary>
    /// Level ids saved under the Level key and passed to RN_Start, the camera and the earth
    /// creator.
    /// </summary>
    public static int NORMAL_LEVEL = 0;
    public static int PHONE_LEVEL = 1;
    private int currentLevel;
    #endregion

    public RN_SoundManager soundManager;
    public RN_MusicManager musicManager;
    public RN_EarthCreator earthCreator;
    public RN_InputManager inputManager;
    public RN_HUD hud;
    public RN_LineRenderer lineRenderer;
    public RN_Menu menu;
    public RN_CameraScript rnCamera;
    public RN_AI ai;
    public RN_Pathfinder pathfinder;
    public RN_GameEndManager gameEndManager;
    public GameObject treeMesh;
    public GameObject worldMesh;
    public RN_ShiningEffectForSelectedHex shiningEffect;
    /// <summary>
    /// Grid sizes per map; RN_Start picks the pair that matches the level it is given.
    /// </summary>
    public int col_normalLevel;
    public int row_normalLevel;
    public int col_phoneLevel;
    public int row_phoneLevel;
    public float s_length;
    /// <summary>
    /// Number of active factions. InitFactions overwrites it with the count it copies, and
    /// DebugFactionList reads it before that to decide how many factions to build.
    /// </summary>
    public int factionsAmount;
    /// <summary>
    /// Count of land hexes, which are ids 0 to landsAmount-1 in hexUnits. It is set through
    /// SetLandsAmount and bounds every ownership scan and random land pick.
    /// </summary>
    private int landsAmount;
    /// <summary>
    /// Parallel arrays indexed by a faction's iColorID: colour, English name and Turkish name.
    /// </summary>
    Color[] colorPallette;
    string[] strColorNamesEng;
    string[] strColorNamesTr;
    bool[] bIsColorUsed;
    int colorAmount;
    /// <summary>
    /// Index into factionsList of the faction whose turn it is; EndTurnForCurrentFaction advances
    /// it.
    /// </summary>
    public int whoseTurn;
    List<RN_HexUnit> hexUnits;
    public RN_Faction[] factionsList;

    public bool bIsAttackAllowed;
    public bool bIsGamePaused;
    /// <summary>
    /// Starts at 0, which equals PHASE_REINFORCE, so the first SetPhase call in RN_Start plays no
    /// DING.
    /// </summary>
    public int currentPhase;
    /// <summary>
    /// Reinforcements for this turn and how many of them remain unplaced; CreateReinforcementTroops
    /// sets both.
    /// </summary>
    public int totalExtraTroopsForReinf;
    public int nonUsedExtraTroopsForReinf;
    bool bIsGameOver;

    public bool bIsMusicEnabled;
    public bool bIsTutorialOn;
    string windowsStoreBuyLink = "http://apps.microsoft.com/windows/en-US/app/APP_ID_PLACEHOLDER";
    string windowsPhoneStoreBuyLink = "http://shop.example/RobonomyPhoneBuy.html";

    int co_attackerHexID = 0;
    int co_defenderHexId = 0;
    int co_attackerDiceAmount = 0;

    /// <summary>
    /// Step of the attack sequence that UpdateAttackEvents advances each frame; NONE means no
    /// attack is being presented.
    /// </summary>
    public int attackEventPhase = ATTACK_EVENT_PHASE_NONE;
    public const int ATTACK_EVENT_PHASE_NONE = 0;
    const int ATTACK_EVENT_PHASE_FOCUS_AND_SHOW_GUI = 1;
    const int ATTACK_EVENT_PHASE_PLAY_ANIMATIONS = 2;
    const int ATTACK_EVENT_EXECUTE_RESULTS = 3;
    const int ATTACK_EVENT_RAPID_ATTACK = 4;

    /// <summary>
    /// Robot meshes of the selected source and destination hexes, set by SelectSrcRobotMesh and
    /// SelectDstRobotMesh. Update and StartAttack use them whenever a selection exists and robots
    /// are visible.
    /// </summary>
    RN_RobotMesh srcRobot;
    RN_RobotMesh dstRobot;

    /// <summary>
    /// Result of the most recent CalculateAttack, read later by ExecuteAttackResult and by the
    /// about-to-die checks.
    /// </summary>
    public RN_AttackDiceResult attackDiceResult;
    public RN_MuzzleParticle muzzleParticleAttacker;
    public RN_MuzzleParticle muzzleParticleDefender;

    public ParticleSystem explosionPrefab;

    RN_Tree[] treeArray;
    string strVersion = "Robonomy v1.2.5";
    int turnAmount = 1;

    public bool bAreRobotsVisible = true;
    public bool bAreTreesVisible = true;

    
    public string GetVersion()
    {
        return strVersion;
    }
    /// <summary>
    /// Loads the saved map level. A value of -1 means nothing was saved, so phone platforms get the
    /// phone map and all others the normal one. SetCurrentLevel then writes the choice back.
    /// </summary>
    private void SetInitialLevel()
    {
        int savedLevel = PlayerPrefs.GetInt("Level", -1);
        if (savedLevel == -1)   // İlk defa girilmişse garanti çalışır.
        {
            savedLevel = NORMAL_LEVEL;
            if (Application.platform == RuntimePlatform.WP8Player || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                savedLevel = PHONE_LEVEL;
            }

        }
        SetCurrentLevel(savedLevel);
    }

    public int GetCurrentLevel()
    {
        return currentLevel;
    }

    public bool IsPhoneMapOpen()
    {
        return currentLevel == PHONE_LEVEL;
    }

    /// <summary>
    /// Stores and persists the level. RN_Start assigns currentLevel directly without saving it.
    /// </summary>
    public void SetCurrentLevel(int _newLevel)
    {
        currentLevel = _newLevel;
        PlayerPrefs.SetInt("Level", currentLevel);   // Şuyu hatırla uygulamayı gerçekten kapatıp açarsa.

    }

    public bool IsInstantAiOn()
    {
        return ai.bInstant;
    }

    /// <summary>
    /// Saves the choice as 1 or 0 under InstantAi before handing it to the AI.
    /// </summary>
    public void SetAiInstantOrNot(bool bIsInstant)
    {
        PlayerPrefs.SetInt("InstantAi", bIsInstant ? 1 : 0);     // Şuyu hatırla uygulamayı gerçekten kapatıp açarsa.
        ai.bInstant = bIsInstant;
    }

    public void SwitchTutorialMode()
    {
        SetTutorialMode(!bIsTutorialOn);
    }

    public void SetTutorialMode(bool bOpen)
    {
        bIsTutorialOn = bOpen;
        PlayerPrefs.SetInt("Tutorial", bIsTutorialOn ? 1 : 0);
    }

    /// <summary>
    /// True when the attacker's pending losses leave it with one troop or fewer. The source hex has
    /// to keep one troop, so one counts as dying: 3 troops losing 2 leaves 1, which gives true. It
    /// reads attackDiceResult and the current selection, so call it after CalculateAttack.
    /// </summary>
    public bool IsSourceRobotAboutToDie()
	{
		return GetHexUnitArray()[inputManager.hexUnitSrcId].troops - attackDiceResult.attackerTroopsToLose <= 1;
	}

    /// <summary>
    /// The defender counts as dying only when its losses bring it to zero or below, unlike the
    /// attacker's threshold of one.
    /// </summary>
    public bool IsDestRobotAboutToDie()
    {
        return GetHexUnitArray()[inputManager.hexUnitDstId].troops - attackDiceResult.defenderTroopsToLose <= 0;
    }

    /// <summary>
    /// Caches the robot mesh of a hex so StartAttack and Update can animate it; it must run before
    /// they use srcRobot.
    /// </summary>
    public void SelectSrcRobotMesh(int hexID)
    {
        srcRobot = GetHexUnitArray()[hexID].robotMesh;
    }
    public void SelectDstRobotMesh(int hexID)
    {
        dstRobot = GetHexUnitArray()[hexID].robotMesh;
    }

    void ShowTrees()
    {
        foreach (var tree in treeArray)
        {
            tree.Show();
        }
    }

    void HideTrees()
    {
        foreach (var tree in treeArray)
        {
            tree.Hide();
        }
    }

    /// <summary>
    /// Flips tree visibility, saves it under Trees, and shows or hides every tree collected at
    /// Start.
    /// </summary>
    public void SwitchTreeVisibility()
    {
        bAreTreesVisible = !bAreTreesVisible;
        PlayerPrefs.SetInt("Trees", bAreTreesVisible ? 1 : 0);
        if (bAreTreesVisible)
        {
            ShowTrees();
        }
        else
        {
            HideTrees();
        }
    }

    /// <summary>
    /// Turns off shadow casting and receiving for every tree on iPhone only; other platforms keep
    /// their renderer settings.
    /// </summary>
    void SetTreeShadows()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            foreach (var tree in treeArray)
            {
                tree.renderer.castShadows = false;
                tree.renderer.receiveShadows = false;
            }
        }
    }

    /// <summary>
    /// Sets the pause flag and closes the pause message box by its id; Resume only clears the flag.
    /// </summary>
    public void Pause()
    {
        bIsGamePaused = true;
        hud.CloseMessageBox(RN_MessageBoxManager.MESSAGEBOX_PAUSE);
    }

    public void Resume()
    {
        bIsGamePaused = false;
    }

    public List<RN_HexUnit> GetHexUnitArray()
    {
        return hexUnits;
    }

    /// <summary>
    /// Whether the faction at whoseTurn is AI-controlled. Sound, camera and attack sequencing
    /// choices hinge on this.
    /// </summary>
    public bool IsAiPlayingNow()
    {
        return factionsList[whoseTurn].bIsAi;
    }

    public int GetLandsAmount()
    {
        return landsAmount;
    }
    /// <summary>
    /// Weight used when balancing starting levels: level 1 counts as about a third, level 2 as a
    /// half and level 3 as a whole. Any other level counts as 0.
    /// </summary>
    public float AverageTroopsForThisGridLevel(int level)
    {
        switch (level)
        {
            case 1:
                return 0.3334f;
            case 2:
                return 0.5f;
            case 3:
                return 1f;
            default: //We should never reach this part.
                return 0f;
        }
    }

    /// <summary>
    /// Collects every RN_Tree in the scene. Start calls this before any tree is shown, hidden or
    /// adjusted.
    /// </summary>
    void FindAllTrees()
    {
        treeArray = (FindObjectsOfType(typeof(RN_Tree)) as RN_Tree[]);
    }
    /// <summary>
    /// Trees whose height cannot be set from the hexagons are hidden for good. RN_Start calls this
    /// after the world is created.
    /// </summary>
    void SetTreeHeights()
    {
        foreach (var tree in treeArray)
        {
            if (!tree.SetHeightAccordingToHexagons())
                tree.HideAndNeverShowAgain();
        }
    }
    void RandomizeTreeRotations()
    {
        foreach (var tree in treeArray)
        {
            tree.RandomizeRotation();
        }
    }

    /// <summary>
    /// Builds a match for the given level, and the order of steps matters. The world is created
    /// before tree heights are set, the palette before factions take colours, and land ownership
    /// before levels and troops. Empty regions get an owner before colouring, because colouring
    /// indexes factionsList with each factionID. The AI is initialised before SetPhase computes the
    /// first faction's reinforcements, and it starts its turn if that faction is AI.
    /// </summary>
    public void RN_Start(RN_Faction[] _factionList, int level)
    {
        currentLevel = level;
        rnCamera.Init(level);
        // Resets the reference time used by DebugTimer.
        fDebugTimerPreviousTime = 0.0f;
        hexUnits = new List<RN_HexUnit>();


        Debug.Log("Earth creator");

        // Any level other than NORMAL_LEVEL uses the phone grid size.
        int colAmount = level == NORMAL_LEVEL ? col_normalLevel : col_phoneLevel;
        int rowAmount = level == NORMAL_LEVEL ? row_normalLevel : row_phoneLevel;

        earthCreator.CreateHexagonalWorld(hexUnits, colAmount, rowAmount, s_length, level);
        earthCreator.SetSeaNeighbourhood(level);
        RandomizeTreeRotations();
        SetTreeHeights();
        SetTreeShadows();

        InitColorPallette();
        InitFactions(_factionList);


        AssignRandomRegionsToFactions();

        DistributeInitialTroopsToHexUnits();

        hud.UpdateWhoseTurnNow(whoseTurn, factionsList[whoseTurn]);
        hud.hudFactionTurnLamps.RN_Init(_factionList);

        // Balances levels so each faction's summed weight reaches half its even land share. This
        // runs before the leftover hexes are handed out, so those are not part of the balance.
        SetHexUnitLevels(0.5f);
        // Leftover hexes from the even split get a random owner and level 1 here.
        HandleEmptyRegions();

        ColorAllHexUnitsToRegionDefault();

        ai.Init(this);

        SetPhase(PHASE_REINFORCE);

        pathfinder.Init(this);

        if (factionsList[whoseTurn].bIsAi) ai.StartTurn(whoseTurn);


        // Adds the highlight component by type name at runtime and keeps it in shiningEffect.
        shiningEffect = gameObject.AddComponent("RN_ShiningEffectForSelectedHex") as RN_ShiningEffectForSelectedHex;

        hud.Reset(bIsTutorialOn);
        gameEndManager.Init(this);
    }
    public RN_Faction GetFaction(int _factionID)
    {
        return factionsList[_factionID];
    }
    public void SetLandsAmount(int _landsAmount)
    {
        landsAmount = _landsAmount;
    }

    /// <summary>
    /// Reinforcement per hex is its level divided by 3: level 3 gives 1, level 1 gives about 0.33.
    /// </summary>
    private float ReinforcedTroopsAmountByLevel(int level)
    {
        return level / 3.0f;
    }

    /// <summary>
    /// Sums the per-level share over the current faction's land hexes, raises the sum to
    /// MIN_EXTRA_TROOPS, then rounds it. Levels 3,3,3,2,2,1 give 1+1+1+0.67+0.67+0.33 = 4.67, which
    /// rounds to 5. Two level-1 hexes give 0.67, which is lifted to 3. A faction with
    /// bDestinedToFail gets exactly 3.
    /// </summary>
    void CreateReinforcementTroops()
    {
        int i;
        float inTotalRein = 0.0f;

        // If destinedToFail is set, then a faction
        // whose land units are all low-level will fail.
        // This is inteded to give the AI a really hard time.

        if (factionsList[whoseTurn].bDestinedToFail)
        {
            inTotalRein = 0.0f;
        }
        else
        {
            RN_HexUnit tempHexUnit;
            for (i = 0; i < landsAmount; i++)
            {
                tempHexUnit = BringHexUnitByID(i);
                if (whoseTurn == tempHexUnit.factionID)
                {
                    inTotalRein += ReinforcedTroopsAmountByLevel(tempHexUnit.level);
                }
            }
        }
        inTotalRein = Mathf.Max(RN_GameManager.MIN_EXTRA_TROOPS, inTotalRein);
        totalExtraTroopsForReinf = Mathf.RoundToInt(inTotalRein);
        nonUsedExtraTroopsForReinf = totalExtraTroopsForReinf;
    }

    /// <summary>
    /// Clears pending extra troops on every entry of hexUnits, not only the first landsAmount,
    /// whenever reinforcement starts.
    /// </summary>
    void ResetExtraTroopsAtHexUnits()
    {
        for (int i = 0; i < hexUnits.Count; i++)
        {
            hexUnits[i].SetExtraTroops(0, false);
        }
    }
    /// <summary>
    /// Fills the eight-entry palette. A faction's iColorID indexes all three arrays, so it must be
    /// 0 to 7.
    /// </summary>
    void InitColorPallette()
    {
        colorAmount = RN_GameManager.MAX_FACTIONS;
        colorPallette = new Color[colorAmount];
        strColorNamesEng = new string[colorAmount];
        strColorNamesTr = new string[colorAmount];



        colorPallette[0] = RN_Common.ColorFrom255(184, 0, 0);
        strColorNamesEng[0] = "Red";
        strColorNamesTr[0] = "Kırmızı";

        colorPallette[1] = RN_Common.ColorFrom255(184, 77, 0);
        strColorNamesEng[1] = "Orange";
        strColorNamesTr[1] = "Turuncu";

        colorPallette[2] = RN_Common.ColorFrom255(194, 192, 0);
        strColorNamesEng[2] = "Yellow";
        strColorNamesTr[2] = "Sarı";

        colorPallette[3] = RN_Common.ColorFrom255(122, 184, 0);
        strColorNamesEng[3] = "Green";
        strColorNamesTr[3] = "Yeşil";

        colorPallette[4] = RN_Common.ColorFrom255(0, 184, 184);

        strColorNamesEng[4] = "Cyan";
        strColorNamesTr[4] = "Turkuaz";

        colorPallette[5] = RN_Common.ColorFrom255(184, 0, 184);
        strColorNamesEng[5] = "Purple";
        strColorNamesTr[5] = "Mor";

        colorPallette[6] = RN_Common.ColorFrom255(255, 20, 135);
        strColorNamesEng[6] = "Pink";
        strColorNamesTr[6] = "Pembe";

        colorPallette[7] = RN_Common.ColorFrom255(184, 184, 184);
        strColorNamesEng[7] = "Gray";
        strColorNamesTr[7] = "Gri";


    }
    /// <summary>
    /// Copies factions until the first entry whose id is -1, or until MAX_FACTIONS, and gives each
    /// its palette colour and bilingual colour name. factionsAmount becomes the number copied.
    /// InitColorPallette has to run first.
    /// </summary>
    void InitFactions(RN_Faction[] _factionsList)
    {
        factionsList = new RN_Faction[RN_GameManager.MAX_FACTIONS];
        int i;
        for (i = 0; i < RN_GameManager.MAX_FACTIONS && _factionsList[i].id != -1; i++)
        {
            factionsList[i] = gameObject.AddComponent("RN_Faction") as RN_Faction;
            factionsList[i] = _factionsList[i];
            factionsList[i].normalColor = colorPallette[_factionsList[i].iColorID];
            factionsList[i].dzgColorName.Set(strColorNamesEng[_factionsList[i].iColorID], strColorNamesTr[_factionsList[i].iColorID]);
        }
        factionsAmount = i;
    }
    /// <summary>
    /// Gives each faction landsAmount / factionsAmount land hexes. It picks random ids and keeps
    /// only hexes whose factionID still equals their emptyFactionID. With 42 lands and 4 factions
    /// each gets 10, leaving 2 for HandleEmptyRegions. If a faction's pick limit runs out, it ends
    /// with fewer hexes.
    /// </summary>
    void AssignRandomRegionsToFactions()
    {
        int i, j, k;
        int minLand = landsAmount / factionsAmount;
        int whileCounter = 0;
        int whileMax = 10000;

        for (i = 0; i < factionsAmount; i++)
        {
            j = 0;
            whileCounter = 0;
            while (j < minLand && whileCounter < whileMax) //at most 10000 iteration in a single whileloop for a single player!
            {
                whileCounter++;
                k = Random.Range(0, landsAmount);
                if (hexUnits[k].factionID == hexUnits[k].emptyFactionID)
                {
                    hexUnits[k].factionID = i;
                    j++;
                }
            }
        }

    }
    //debug only;;
    void DebugAssignCheatedRegionsToFactions()
    {
        RN_HexUnit x;
        x = BringHexUnitByID(0);
        x.factionID = 1;
        for (int i = 1; i < landsAmount; i++)
        {
            x = BringHexUnitByID(i);
            x.factionID = 0;
        }
    }

    /// <summary>
    /// Gives any land hex still at factionID -1 a random faction and sets its level field to 1
    /// directly, not through SetLevel.
    /// </summary>
    void HandleEmptyRegions()
    {
        for (int i = 0; i < landsAmount; i++)
        {
            if (hexUnits[i].factionID == -1)
            {
                hexUnits[i].factionID = Random.Range(0, factionsAmount);
                hexUnits[i].level = 1;
            }
        }
    }

    void DebugSetCheatedHexUnits() //debug
    {
        for (int i = 0; i < landsAmount; i++)
        {
            hexUnits[i].SetLevel(1);
        }
    }
    /// <summary>
    /// For each faction, rolls minLand random levels from 1 to 3. It then lowers random entries
    /// while the summed weight exceeds minLand times fAverageTroopsPerGrid, and raises them while
    /// the sum falls short, so the sum ends at or just above that target. With minLand 4 and 0.5
    /// the target is 2.0: rolls of 3,3,2,1 sum to 2.83, so levels drop until the sum is at most
    /// 2.0, then rise until it is at least 2.0. The levels are written to the faction's land hexes
    /// in id order.
    /// </summary>
    void SetHexUnitLevels(float fAverageTroopsPerGrid)
    {
        int i, j, k;

        
        int minLand = landsAmount / factionsAmount;
        float desiredAmount = minLand * fAverageTroopsPerGrid;

        // Reused for every faction; only as many entries are consumed as the faction owns, which
        // is minLand after an even split.
        int[] levelHolder = new int[minLand];
        float currentInfluence;

        for (i = 0; i < factionsAmount; i++)
        {
            currentInfluence = 0.0f;
            for (j = 0; j < minLand; j++)
            {
                levelHolder[j] = Random.Range(1, 4); //{1,3}
                currentInfluence += AverageTroopsForThisGridLevel(levelHolder[j]);
            }

            #region ENSURE_NONVIOLATION_OF_AVERAGING_FOR_A_FACTION
            while (currentInfluence > desiredAmount)
            {
                k = Random.Range(0, minLand);
                if (levelHolder[k] > 1)
                {
                    currentInfluence -= AverageTroopsForThisGridLevel(levelHolder[k]);
                    levelHolder[k]--;
                    currentInfluence += AverageTroopsForThisGridLevel(levelHolder[k]);
                }
            }

            // This loop can partly undo the last lowering step, so the final sum may sit slightly
            // above the target.
            while (currentInfluence < desiredAmount)
            {
                k = Random.Range(0, minLand);
                if (levelHolder[k] < MAX_GRID_LEVEL)
                {
                    currentInfluence -= AverageTroopsForThisGridLevel(levelHolder[k]);
                    levelHolder[k]++;
                    currentInfluence += AverageTroopsForThisGridLevel(levelHolder[k]);
                }
            }
            #endregion

            #region ASSIGNMENT_LOOP
            j = 0;
            RN_HexUnit tempHexUnit;
            for (k = 0; k < landsAmount; k++)
            {
                tempHexUnit = BringHexUnitByID(k);
                if (tempHexUnit.factionID == i)
                {
                    tempHexUnit.SetLevel(levelHolder[j]);
                    j++;
                }
            }
            #endregion
        }

    }
    /// <summary>
    /// Paints each hex texture and robot in its owner's colour. Each factionID must index
    /// factionsList, which is why RN_Start runs this after HandleEmptyRegions.
    /// </summary>
    public void ColorAllHexUnitsToRegionDefault()
    {
        for (int i = 0; i < hexUnits.Count; i++)
        {
            RN_HexUnit currentUnit = BringHexUnitByID(i);
            currentUnit.SetColorfulTexture(factionsList[currentUnit.factionID].iColorID);
            currentUnit.robotMesh.SetColor(factionsList[currentUnit.factionID].normalColor);
        }

    }



    /// <summary>
    /// True only for an in-range id whose hex still has a GameObject. BringHexUnitByID checks the
    /// range alone and returns null when the id is out of range.
    /// </summary>
    public bool DoesHexUnitExist(int hexUnitID)
    {
        if (hexUnitID >= hexUnits.Count || hexUnitID < 0) return false;
        return hexUnits[hexUnitID].gameObject != null;


    }

    public RN_HexUnit BringHexUnitByID(int hexUnitID)
    {
        if (hexUnitID < 0 || hexUnitID >= hexUnits.Count)
        {
            return null;
        }
        return hexUnits[hexUnitID];


    }

    /// <summary>
    /// Plays DING when leaving reinforcement, then records the new phase. Entering attack or
    /// fortify with both hexes selected refreshes the slider, and attack caps the source at
    /// MAX_DICE + 1. Entering reinforcement computes troops for whoseTurn and clears pending
    /// extras, so callers must update whoseTurn first.
    /// </summary>
    public void SetPhase(int newPhase)
    {
        if (currentPhase == PHASE_REINFORCE && newPhase != PHASE_REINFORCE) soundManager.PlaySound(RN_SoundManager.DING);
        currentPhase = newPhase;

        #region UPDATE TROOPS AMOUNT FOR ROBOT BUBBLE SLIDE
        if ((newPhase == PHASE_ATTACK) || (newPhase == PHASE_FORTIFY))
        {
            if (!(inputManager.hexUnitSrcId == -1 || inputManager.hexUnitDstId == -1))
            {
                RN_HexUnit srcHex = BringHexUnitByID(inputManager.hexUnitSrcId);
                int srcAmount = srcHex.GetTroopsAmount();
                int dstAmount = BringHexUnitByID(inputManager.hexUnitDstId).GetTroopsAmount();
                if (newPhase == PHASE_ATTACK)
                {
                    hud.UpdateSliderForAttackAndFortify(Mathf.Min(srcAmount, RN_GameManager.MAX_DICE + 1), dstAmount);
                }
                else
                {
                    hud.UpdateSliderForAttackAndFortify(srcAmount, dstAmount);
                }
            }
        }


        if (newPhase == PHASE_REINFORCE)
        {
            if (!IsAiPlayingNow())
            {
                soundManager.PlaySound(RN_SoundManager.ROBOTIC_DING);
            }
            CreateReinforcementTroops();
            ResetExtraTroopsAtHexUnits();
        }

        #endregion

    }

    /// <summary>
    /// Advances whoseTurn cyclically and skips defeated factions. With 4 factions, 3 wraps to 0,
    /// and if faction 0 is defeated it moves on to 1. It then starts reinforcement for the new
    /// faction, refreshes the HUD and hands control to the AI when needed.
    /// </summary>
    public void EndTurnForCurrentFaction()
    {
        whoseTurn++;
        whoseTurn %= factionsAmount;

        while (factionsList[whoseTurn].bIsDefeated)
        {
            whoseTurn++;
            whoseTurn %= factionsAmount;
        }
        Debug.Log(factionsList[whoseTurn].dzgColorName.s);
        turnAmount++;
        inputManager.bIsFingerOnScreen = false;
        SetPhase(PHASE_REINFORCE);
        hud.UpdateWhoseTurnNow(whoseTurn, factionsList[whoseTurn]);
        inputManager.ResetSelections();
        if (factionsList[whoseTurn].bIsAi) ai.StartTurn(whoseTurn);
    }


    /// <summary>
    /// Commits each hex's pending extra troops to its real count and shows the gain as flying text.
    /// It then clears the extras and moves to the attack phase.
    /// </summary>
    public void EndReinforcement()
    {
        inputManager.ResetSelections();
        int i;
        for (i = 0; i < hexUnits.Count; i++)
        {
            if (hexUnits[i].extraTroops == 0) continue;
            hexUnits[i].SetTroopsAmount(hexUnits[i].extraTroops, true);
            hexUnits[i].flyingInfoText.Activate(hexUnits[i].extraTroops);
            hexUnits[i].SetExtraTroops(0, false);
        }
        SetPhase(PHASE_ATTACK);
    }

    /// <summary>
    /// Gives every hex 1 to 8 troops, since integer Random.Range excludes its upper bound of 9.
    /// </summary>
    public void DistributeInitialTroopsToHexUnits()
    {
        for (int i = 0; i < hexUnits.Count; i++)
        {
            hexUnits[i].SetTroopsAmount(Random.Range(1, 9), false);
        }
    }

    /// <summary>
    /// Rolls the dice at once through CalculateAttack, then sets up the presentation. On a human
    /// turn the camera focuses on the midpoint of the two hexes, lowered by a map-dependent offset,
    /// or on a dedicated view for the link between hex 0 and the Russia hex. A normal attack opens
    /// the dice GUI and plays robot animations, and UpdateAttackEvents applies the result later. A
    /// rapid attack sets ATTACK_EVENT_RAPID_ATTACK and skips the GUI and animations.
    /// </summary>
    public void StartAttack(int attackerHexId, int defenderHexId, int attackerDiceAmount, bool bIsRapidAttack = false)
    {
        CalculateAttack(attackerHexId, defenderHexId, attackerDiceAmount);
        co_attackerHexID = attackerHexId;
        co_defenderHexId = defenderHexId;
        co_attackerDiceAmount = attackerDiceAmount;

        hud.CloseMessageBox(RN_MessageBoxManager.MESSAGEBOX_ATTACK0);

        RN_HexUnit srcHex = GetHexUnitArray()[attackerHexId];
        RN_HexUnit dstHex = GetHexUnitArray()[defenderHexId];

        float diff = currentLevel != RN_GameManager.NORMAL_LEVEL ? -26 : -23f;
        Vector3 heightOffset = new Vector3(0, diff, 0);

        if (!IsAiPlayingNow())
        {
            int USA_RUSSIA_CONNECTION_RUSSIA = (currentLevel != NORMAL_LEVEL) ? USA_RUSSIA_CONNECTION_RUSSIA_PHONE : USA_RUSSIA_CONNECTION_RUSSIA_NORMAL;
            // Matches the link in either direction.
            if ((attackerHexId == 0 && defenderHexId == USA_RUSSIA_CONNECTION_RUSSIA) || (attackerHexId == USA_RUSSIA_CONNECTION_RUSSIA && defenderHexId == 0))
            {
                rnCamera.StartFocusForUsaAndRussiaBattle();
                Debug.Log("USA AND RUSSIA");
            }
            else
            {
                rnCamera.StartFocus(heightOffset + (srcHex.transform.position + dstHex.transform.position) / 2, true);
            }
        }

        Color attackerClr = factionsList[srcHex.factionID].normalColor;
        Color defenderClr = factionsList[dstHex.factionID].normalColor;

        attackEventPhase = (!bIsRapidAttack) ? ATTACK_EVENT_PHASE_FOCUS_AND_SHOW_GUI : ATTACK_EVENT_RAPID_ATTACK;
        if (!bIsRapidAttack)
        {
            hud.StartAttackDiceMode(attackerClr, defenderClr);
            // srcRobot and dstRobot must already be selected when this runs.
            if (bAreRobotsVisible)
            {
                srcRobot.PlayAttackAnimation();
                dstRobot.PlayAttackAnimation();
                srcRobot.SetEnemyRobotMesh(dstRobot);
                dstRobot.SetEnemyRobotMesh(srcRobot);
            }
        }
    }

    private void FinishRobotAttackAnim(bool bDefenderDied)
    {
    }

    /// <summary>
    /// Spawns an explosion midway between the two hexes, shifted 5 units down z. Its audio is
    /// enabled only when sound is on and bPlaySound is set.
    /// </summary>
    public void RapidAttackExplosion(RN_HexUnit srcHex, RN_HexUnit dstHex, bool bPlaySound)
    {
        Vector3 middle = srcHex.transform.position + dstHex.transform.position;
        middle /= 2.0f;
        middle.z -= 5;

        explosionPrefab.audio.enabled = soundManager.bEnabled && bPlaySound;
        Instantiate(explosionPrefab, middle, transform.rotation);
        if (soundManager.bEnabled && bPlaySound)
        {
            soundManager.PlayRandomExplosion(explosionPrefab.gameObject);
        }
    }

    /// <summary>
    /// Applies the stored attackDiceResult, so it must follow CalculateAttack. Losses are passed as
    /// negative values, and when bShowFlyingText is set the before and after counts give the shown
    /// difference. A capture moves attackerDiceAmount troops into the taken hex, clears the
    /// selection, and checks for a lost game, a won game and a defeated defender faction, in that
    /// order. A lost game returns before the slider, line and camera are refreshed.
    /// </summary>
    public void ExecuteAttackResult(bool bShowFlyingText = true)
    {
        RN_HexUnit srcHex = BringHexUnitByID(attackDiceResult.attackerHexId);
        RN_HexUnit dstHex = BringHexUnitByID(attackDiceResult.defenderHexId);

        int srcBefTroop = 0;
        int dstBefTroop = 0;
        if (bShowFlyingText)
        {
            srcBefTroop = srcHex.GetTroopsAmount();
            dstBefTroop = dstHex.GetTroopsAmount();
        }

        dstHex.SetTroopsAmount(-attackDiceResult.defenderTroopsToLose, true);
        srcHex.SetTroopsAmount(-attackDiceResult.attackerTroopsToLose, true);

        if (bShowFlyingText)
        {
            srcHex.flyingInfoText.Activate(srcHex.GetTroopsAmount() - srcBefTroop);
            dstHex.flyingInfoText.Activate(dstHex.GetTroopsAmount() - dstBefTroop);
        }



        if (bAreRobotsVisible)
        {
            if (srcRobot != null) { srcRobot.FinishRobotAnim(false); }
            if (dstRobot != null) { dstRobot.FinishRobotAnim(false); }
        }

        //If attacker has less than 2 robots available
        if (!srcHex.HasMoreThanOneTroop())
        {
            inputManager.DeselectDstHexUnit();
            inputManager.DeselectSrcHexUnit();
        }

        //Capture attempt
        if (dstHex.CaptureAttempt(srcHex.factionID))
        {
            dstHex.SetTroopsAmount(attackDiceResult.attackerDiceAmount, true);
            srcHex.SetTroopsAmount(-attackDiceResult.attackerDiceAmount, true);

            inputManager.DeselectDstHexUnit();
            inputManager.DeselectSrcHexUnit();

            if (CheckIfAllPlayersAreDefeated())
            {
                // Invoke calls the method by name after 2 seconds, so the string must match
                // EndGameWithDefeat.
                Invoke("EndGameWithDefeat", 2.0f);
                ai.Halt();
                return;
            }

            if (CheckIfGameEnded())
            {
                Invoke("EndGameWithVictory", 2.0f);
            }
            else
            {
                // The capture sound is skipped only when an AI plays in instant mode.
                if (!IsAiPlayingNow() || !IsInstantAiOn())
                {
                    soundManager.PlaySecondarySound(RN_SoundManager.CAPTURED);
                }
            }

            CheckIfFactionIsDefeated(attackDiceResult.defenderFactionID);
        }
        //~Capture attempt

        hud.UpdateSliderForAttackAndFortify(Mathf.Min(srcHex.GetTroopsAmount(), RN_GameManager.MAX_DICE + 1), dstHex.GetTroopsAmount());
        inputManager.UpdateLineRenderer();
        rnCamera.DontWaitAnymore();
    }

    /*
     -A player sends 3 dice; gets two highest numbers of the dices
     -A player's troop amount decrements by the amount of the losing dices

     */
    public void CalculateAttack(int attackerHexId, int defenderHexId, int attackerDiceAmount)
    {
        // Scores one exchange without changing any hex; ExecuteAttackResult applies it. Both hexes
        // are read directly, so both ids must be valid.
        int dstFaction;
        int srcFaction;

        RN_HexUnit srcHex = BringHexUnitByID(attackerHexId);
        RN_HexUnit dstHex = BringHexUnitByID(defenderHexId);


        dstFaction = dstHex.factionID;
        srcFaction = srcHex.factionID;

        int defenderDiceAmount = 0;

        // The defender rolls one die per troop, up to two.
        defenderDiceAmount = Mathf.Min(dstHex.GetTroopsAmount(), 2);

        int[] attackerDiceValues = new int[attackerDiceAmount];
        int[] defenderDiceValues = new int[defenderDiceAmount];


        int i = 0;
        for (; i < attackerDiceAmount; i++) attackerDiceValues[i] = Random.Range(1, 7);
        i = 0;
        for (; i < defenderDiceAmount; i++) defenderDiceValues[i] = Random.Range(1, 7);

        // Sorting and then reversing orders each side's dice from high to low, so the best dice
        // are paired first.
        System.Array.Sort(attackerDiceValues);
        System.Array.Reverse(attackerDiceValues);

        System.Array.Sort(defenderDiceValues);
        System.Array.Reverse(defenderDiceValues);

        int srcLs = 0;
        int dstLs = 0;

        // Only as many pairs are compared as the smaller side has dice. The attacker wins a pair
        // only by beating the defender's die by 2 or more; otherwise the attacker loses a troop.
        // Attacker 6,4,2 against defender 5,3 pairs 6-5 and 4-3, both attacker losses, so srcLs is
        // 2 and dstLs is 0.
        for (i = 0; i < Mathf.Min(defenderDiceAmount, attackerDiceAmount); i++)
        {
            int srcValue = attackerDiceValues[i];
            int dstValue = defenderDiceValues[i];

            if (srcValue > dstValue + 1)
                dstLs++;
            else
                srcLs++;
        }

        attackDiceResult.Set(attackerHexId, defenderHexId, attackerDiceAmount, defenderDiceAmount, srcFaction, dstFaction,
            srcLs, dstLs, attackerDiceValues, defenderDiceValues);
    }
    /// <summary>
    /// Returns as soon as any land hex still belongs to the faction. Otherwise it marks the faction
    /// defeated, updates its turn lamp and prints a five-second message built from the colour name
    /// and a bilingual suffix.
    /// </summary>
    public void CheckIfFactionIsDefeated(int factionID)
    {
        Debug.Log("I am checking " + factionID);
        int i;
        for (i = 0; i < landsAmount; i++)
        {
            if (hexUnits[i].factionID == factionID) return;
        }
        factionsList[factionID].bIsDefeated = true;
        hud.hudFactionTurnLamps.UpdateDefeatedFaction(factionID);

        RN_Dizgi tempDzg = new RN_Dizgi();
        tempDzg.Set(" faction is defeated!", " ülke yenildi!");
        hud.PrintEventText(factionsList[factionID].dzgColorName.s + tempDzg.s, 5.0f);
    }


    /// <summary>
    /// Moves troops between two hexes, shows both changes and plays the move sound. It drops the
    /// selection once the source holds one troop or fewer.
    /// </summary>
    public void CalculateFortify(int srcId, int dstId, int troopsToTransfer)
    {
        RN_HexUnit src;
        RN_HexUnit dst = BringHexUnitByID(dstId);
        src = BringHexUnitByID(srcId);

        src.SetTroopsAmount(-troopsToTransfer, true);
        dst.SetTroopsAmount(troopsToTransfer, true);

        src.flyingInfoText.Activate(-troopsToTransfer);
        dst.flyingInfoText.Activate(troopsToTransfer);

        int srcTroopAmount = src.GetTroopsAmount();
        hud.UpdateSliderForAttackAndFortify(srcTroopAmount, dst.GetTroopsAmount());

        soundManager.PlaySecondarySound(RN_SoundManager.TANK_PALETTE);

        if (srcTroopAmount <= 1)
        {
            inputManager.DeselectDstHexUnit();
            inputManager.DeselectSrcHexUnit();
        }
        lineRenderer.UpdateLineRenderer(inputManager.hexUnitSrcId, inputManager.hexUnitDstId);
    }

    /// <summary>
    /// Picks random land hexes until one belongs to the faction, so the faction must own at least
    /// one land hex.
    /// </summary>
    public RN_HexUnit BringRandomHexUnitOfFaction(int _factionID)
    {
        int i = Random.Range(0, landsAmount);
        RN_HexUnit tempHex = hexUnits[i];

        while (tempHex.factionID != _factionID)
        {
            i = Random.Range(0, landsAmount);
            tempHex = hexUnits[i];
        }


        return tempHex;
    }

    public void RestartGame()
    {
        Application.LoadLevel("robonomy");
    }


    /// <summary>
    /// Takes the faction that owns hex 0 as the one shown on the end screen, with true marking a
    /// win.
    /// </summary>
    void EndGameWithVictory()
    {
        musicManager.Disable();
        bIsGameOver = true;

        int myFactionID = BringHexUnitByID(0).factionID;

        hud.isGameOn = false;
        gameEndManager.Enable(factionsList[myFactionID].iColorID, true);
    }

    /// <summary>
    /// Same as the victory path, but it also halts the AI and passes false.
    /// </summary>
    void EndGameWithDefeat()
    {
        musicManager.Disable();
        bIsGameOver = true;

        int myFactionID = BringHexUnitByID(0).factionID;

        hud.isGameOn = false;
        ai.Halt();
        gameEndManager.Enable(factionsList[myFactionID].iColorID, false);
    }

    bool CheckIfAllPlayersAreDefeated()
    {
        // Returns true when no land hex belongs to a non-AI faction.
        for (int i = 0; i < landsAmount; i++)
        {
            if (!factionsList[BringHexUnitByID(i).factionID].bIsAi) return false;
        }
        return true;
    }
    /// <summary>
    /// True when every land hex shares hex 0's owner, meaning one faction holds the whole map.
    /// </summary>
    bool CheckIfGameEnded()
    {
        int i;
        int baseFactionID = BringHexUnitByID(0).factionID;

        for (i = 1; i < landsAmount; i++)
        {
            if (BringHexUnitByID(i).factionID != baseFactionID)
            {
                return false;
            }
        }

        return true;

    }



    /// <summary>
    /// Draws the end screen on each GUI pass once the game is over.
    /// </summary>
    void OnGUI()
    {
        if (bIsGameOver)
        {
            gameEndManager.Draw();

        }
    }


    /// <summary>
    /// Keeps the selected source robot turned and animated, aiming it at the destination when one
    /// exists. The destination robot turns back only when it belongs to another faction, as in an
    /// attack. With no destination, the source robot's rotation is reset.
    /// </summary>
    void UpdateRobotAnimations()
    {
        if (inputManager.hexUnitSrcId != -1)
        {
            srcRobot.UpdateRotationAndAnimation();

            if (inputManager.hexUnitDstId != -1)
            {
                srcRobot.SetTarget(dstRobot.transform.position);
                if (hexUnits[inputManager.hexUnitDstId].factionID != hexUnits[inputManager.hexUnitSrcId].factionID)
                {
                    dstRobot.UpdateRotationAndAnimation();
                    dstRobot.SetTarget(srcRobot.transform.position);
                }
            }
            else
            {
                srcRobot.ResetRotation();
            }
        }
    }

    /// <summary>
    /// Advances a normal attack one step per frame. It leaves the focus step at once for the AI, or
    /// when the camera reports focus-wait mode for a human. After that it waits for the dice GUI to
    /// finish, then applies the result and returns to NONE.
    /// </summary>
    private void UpdateAttackEvents()
    {
        switch (attackEventPhase)
        {
            case ATTACK_EVENT_PHASE_FOCUS_AND_SHOW_GUI:
                // AI annesi. Kendi kurallarına tabi, kameranın asiliğini umursamıyor.
                if (rnCamera.IsInFocusWaitingMode() && !IsAiPlayingNow()) attackEventPhase = ATTACK_EVENT_PHASE_PLAY_ANIMATIONS;
                if (IsAiPlayingNow()) attackEventPhase = ATTACK_EVENT_PHASE_PLAY_ANIMATIONS;
                break;
            case ATTACK_EVENT_PHASE_PLAY_ANIMATIONS:
                if (hud.IsAttackGuiFinished()) attackEventPhase = ATTACK_EVENT_EXECUTE_RESULTS;
                break;
            case ATTACK_EVENT_EXECUTE_RESULTS:
                ExecuteAttackResult();
                attackEventPhase = ATTACK_EVENT_PHASE_NONE;
                break;
        }
    }
    /// <summary>
    /// Robot animation updates are skipped while robots are hidden; attack steps run regardless.
    /// </summary>
    void Update()
    {
        if (bAreRobotsVisible)
        {
            UpdateRobotAnimations();

        }
        UpdateAttackEvents();
    }

    /// <summary>
    /// Builds a full MAX_FACTIONS list in which the first factionsAmount entries get matching id
    /// and colour and the rest get id -1. Every faction except 0 is marked bDestinedToFail.
    /// </summary>
    RN_Faction[] DebugFactionList()
    {
        int i;
        RN_Faction[] _factionList = new RN_Faction[RN_GameManager.MAX_FACTIONS];
        for (i = 0; i < RN_GameManager.MAX_FACTIONS; i++)
        {
            _factionList[i] = gameObject.AddComponent("RN_Faction") as RN_Faction;
            if (i < factionsAmount)
            {
                _factionList[i].iColorID = i;
                _factionList[i].id = i;
            }
            else
            {
                _factionList[i].id = -1;
            }
            if (i != 0) _factionList[i].bDestinedToFail = true;
        }
        return _factionList;

    }

    /// <summary>
    /// Highlights the borders of land hexes owned by the faction whose turn it is and clears them
    /// on all other land hexes.
    /// </summary>
    void HighlightCurrentFactionRegions()
    {
        for (int i = 0; i < landsAmount; i++)
        {
            if (hexUnits[i].factionID == whoseTurn)
            {
                hexUnits[i].HighlightBorders();
            }
            else
            {
                hexUnits[i].DeHighlightBorders();
            }
        }
    }

    /// <summary>
    /// Resolves an attack fully in one call: one explosion, then repeated rounds until the source
    /// has one troop or the target changes owner. Each round rolls dice equal to the source's
    /// troops minus one, capped at MAX_DICE, so 6 troops roll 3 dice and 3 troops roll 2. Flying
    /// text shows only the net change across all rounds.
    /// </summary>
    public void RapidAttack(int srcID, int dstID)
    {
        RN_HexUnit srcHex = BringHexUnitByID(srcID);
        RN_HexUnit dstHex = BringHexUnitByID(dstID);

        RapidAttackExplosion(srcHex, dstHex, !IsAiPlayingNow() || !IsInstantAiOn());
        int dice;

        int srcPrevAmount = srcHex.GetTroopsAmount();
        int dstPrevAmount = dstHex.GetTroopsAmount();

        while (srcHex.troops > 1 && srcHex.factionID != dstHex.factionID)
        {
            dice = Mathf.Min(RN_GameManager.MAX_DICE, srcHex.GetTroopsAmount() - 1);
            CalculateAttack(srcID, dstID, dice);
            ExecuteAttackResult(false);
        }

        srcHex.flyingInfoText.Activate(srcHex.GetTroopsAmount() - srcPrevAmount);
        dstHex.flyingInfoText.Activate(dstHex.GetTroopsAmount() - dstPrevAmount);
    }

    public int CurrentQuality()
    {
        return QualitySettings.GetQualityLevel();
    }

    /// <summary>
    /// Applies a saved quality level if there is one; -1 means none was saved, and the current
    /// setting stays.
    /// </summary>
    void SetInitialQualityFromPreference()
    {
        int qualityFromPrefs = PlayerPrefs.GetInt("Quality", -1);
        if (qualityFromPrefs != -1)
        {
            QualitySettings.SetQualityLevel(qualityFromPrefs, true);
        }
    }

    int playerTurns;

    const int TRIAL_PLAYER_TURN_LIMIT = 20;

    bool bDidTrialExpire;


    float fDebugTimerPreviousTime = 0.0f;
    /// <summary>
    /// Prints the seconds elapsed since the previous call, to seven decimals.
    /// </summary>
    private void DebugTimer()
    {
        print((Time.realtimeSinceStartup - fDebugTimerPreviousTime).ToString("#.0000000"));
        fDebugTimerPreviousTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Reads saved options, with trees on, tutorial on and instant AI off as defaults; the setter
    /// calls write them back. Trees are collected first so they can be hidden when the preference
    /// says so.
    /// </summary>
    void Start()
    {
        playerTurns = 0;

        FindAllTrees();

        bAreTreesVisible = (PlayerPrefs.GetInt("Trees", 1) == 1);
        SetTutorialMode(PlayerPrefs.GetInt("Tutorial", 1) == 1);
        SetAiInstantOrNot(PlayerPrefs.GetInt("InstantAi", 0) == 1);
        SetInitialQualityFromPreference();
        SetInitialLevel();


        if (!bAreTreesVisible)
        {
            HideTrees();
        }

        // Debug mode skips the menu and starts a phone-map match at once.
        if (bIsDebug)
        {
            hud.isGameOn = true;
            RN_Start(DebugFactionList(), PHONE_LEVEL);
            menu.bShowFirstGUI = false;
            menu.enabled = false;
        }


    }


}
