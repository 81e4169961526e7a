/*
 * Builds the game scene in code in three passes. First come the prefabs: particle effects, the hex
 * unit with its robot, rockets, stones and accessories, each handed to Engine.MakePrefab. Next
 * come the scene's objects, then the references between components. Every component goes through
 * Add, which records it in built, and FillArt then walks that list to give each still-empty
 * texture, font, style and listed array a placeholder named after its field. So built must be
 * reset at the start and FillArt must run last; bIsDebug must be set before Build because it is
 * copied into the game manager.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the game's scene in code, as the engine would load it: every object, component and link
/// the inspector held, with blank placeholder art named after the field it fills.
/// </summary>
public static class GameScene
{
    /// <summary>The name RN_GameManager.RestartGame loads.</summary>
    public const string Name = "robonomy";

    /// <summary>The inspector's RN_GameManager.bIsDebug.</summary>
    public static bool bIsDebug;

    /// <summary>
    /// A hex is R3 * S wide and rows lie 1.5 * S apart, so with S = 2 that is about 3.46 across and
    /// 3 down.
    /// </summary>
    const float S = 2f;                      // RN_GameManager.s_length
    static readonly float R3 = Mathf.Sqrt(3f);

    // Sizes of the map files: src/Resources/MapDetailed.txt (NORMAL_LEVEL), MapSimple.txt (PHONE_LEVEL).
    const int ColNormal = 36, RowNormal = 18;
    const int ColPhone = 24, RowPhone = 12;

    // Tree cells (col, row): the first four are land on both maps, the last two sea on both.
    static readonly int[,] TreeCells = { { 5, 2 }, { 18, 3 }, { 6, 6 }, { 20, 9 }, { 2, 6 }, { 15, 7 } };

    // Array fields and the number of named placeholders they hold.
    static readonly Dictionary<string, int> TextureArrays = new Dictionary<string, int> {
        { "buttonTextures", 8 }, { "texLampOn", 8 }, { "texColorful", 8 }, { "texQualitySettings", 3 },
        { "texNormalDice", 6 }, { "texHighlightDice", 6 }, { "digitTextures", 13 } };

    /// <summary>
    /// Reset by each Build, so FillArt only touches components of the current build.
    /// </summary>
    static List<Component> built;

    public static void Build()
    {
        built = new List<Component>();
        // The clips come first because the explosion prefabs index them by RN_SoundManager's
        // constants.
        AudioClip[] sounds = SoundClips();

        // Prefabs: outside the scene, copied by the scripts.
        Transform[] flashes = {
            Particles("muzzleFlashPrefabs 0", 0.1f, null).transform,
            Particles("muzzleFlashPrefabs 1", 0.1f, null).transform,
            Particles("muzzleFlashPrefabs 2", 0.3f, null).transform };
        ParticleSystem explosion = Particles("explosionPrefab", 1f, sounds[RN_SoundManager.EXPLOSION_1]);
        RN_HexUnit hexPrefab = HexPrefab(sounds);

        // The scene, in Start order.
        GameObject camGo = Make("Main Camera", null, new Vector3(0f, 0f, -10f));
        // Camera.main finds the camera by this tag, and Commands.GuiPoint relies on it.
        camGo.tag = "MainCamera";
        Add<Camera>(camGo);
        // Each AudioSource made here is silent until a script plays it; only particle prefabs with
        // a clip play on their own.
        Add<AudioSource>(camGo).playOnAwake = false;
        RN_CameraScript rnCamera = Add<RN_CameraScript>(camGo);

        GameObject lampsGo = Make("HUD Lamps");
        RN_HUD_FactionTurnLamps lamps = Add<RN_HUD_FactionTurnLamps>(lampsGo);
        lamps.shiningEffect = Add<RN_ShiningEffectScript>(lampsGo);
        RN_HUD_Debug hudDebug = Add<RN_HUD_Debug>(Make("HUD Debug"));
        RN_HUD hud = Add<RN_HUD>(Make("HUD"));
        RN_AttackDiceVisualization dice = Add<RN_AttackDiceVisualization>(Make("AttackDice"));
        RN_AttackDiceResult result = Add<RN_AttackDiceResult>(Make("AttackDiceResult"));
        // The result holds three attacker dice values and two defender dice values.
        result.attackerDiceValues = new int[3];
        result.defenderDiceValues = new int[2];
        GameObject menuGo = Make("Menu");
        RN_Menu menu = Add<RN_Menu>(menuGo);
        RN_PauseMenu pauseMenu = Add<RN_PauseMenu>(Make("PauseMenu"));
        RN_AI ai = Add<RN_AI>(Make("AI"));
        RN_Pathfinder pathfinder = Add<RN_Pathfinder>(Make("Pathfinder"));
        RN_EarthCreator earthCreator = Add<RN_EarthCreator>(Make("EarthCreator"));
        RN_InputManager inputManager = Add<RN_InputManager>(Make("InputManager"));
        GameObject lineGo = Make("LineRenderer");
        Add<LineRenderer>(lineGo).material = Mat("line");
        RN_LineRenderer lineRenderer = Add<RN_LineRenderer>(lineGo);
        RN_GameEndManager gameEndManager = Add<RN_GameEndManager>(Make("GameEndManager"));
        GameObject soundGo = Make("SoundManager");
        Add<AudioSource>(soundGo).playOnAwake = false;
        RN_SoundManager soundManager = Add<RN_SoundManager>(soundGo);
        soundManager.acSounds = sounds;
        GameObject musicGo = Make("MusicManager");
        Add<AudioSource>(musicGo).playOnAwake = false;
        RN_MusicManager musicManager = Add<RN_MusicManager>(musicGo);
        // Three silent music clips of 60, 90 and 120 seconds.
        musicManager.acMusic = new AudioClip[] { Clip("music 0", 60), Clip("music 1", 90), Clip("music 2", 120) };
        RN_MuzzleParticle muzzleAttacker = Add<RN_MuzzleParticle>(Make("MuzzleParticleAttacker"));
        RN_MuzzleParticle muzzleDefender = Add<RN_MuzzleParticle>(Make("MuzzleParticleDefender"));
        // Both muzzle-particle objects share the same three flash prefabs.
        muzzleAttacker.muzzleFlashPrefabs = flashes;
        muzzleDefender.muzzleFlashPrefabs = flashes;
        var trees = new List<RN_Tree>();
        for (int i = 0; i < TreeCells.GetLength(0); i++)
        {
            // Trees stand at z = -5, above the hexes since -z is up. Cell (5, 2) is an even row,
            // so its tree sits at x = 5 * 1.732 * 2 ≈ 17.32 and y = -2 * 1.5 * 2 = -6.
            GameObject treeGo = Make("Tree " + i, null, HexCentre(TreeCells[i, 0], TreeCells[i, 1], -5f));
            Add<MeshRenderer>(treeGo).material = Mat("tree");
            trees.Add(Add<RN_Tree>(treeGo));
        }
        // The game manager is made last, after every object it links to exists.
        RN_GameManager gm = Add<RN_GameManager>(Make("GameManager"));

        // Links, as the inspector held them.
        gm.bIsDebug = bIsDebug;
        gm.soundManager = soundManager;
        gm.musicManager = musicManager;
        gm.earthCreator = earthCreator;
        gm.inputManager = inputManager;
        gm.hud = hud;
        gm.lineRenderer = lineRenderer;
        gm.menu = menu;
        gm.rnCamera = rnCamera;
        gm.ai = ai;
        gm.pathfinder = pathfinder;
        gm.gameEndManager = gameEndManager;
        gm.attackDiceResult = result;
        gm.muzzleParticleAttacker = muzzleAttacker;
        gm.muzzleParticleDefender = muzzleDefender;
        gm.explosionPrefab = explosion;
        gm.col_normalLevel = ColNormal;
        gm.row_normalLevel = RowNormal;
        gm.col_phoneLevel = ColPhone;
        gm.row_phoneLevel = RowPhone;
        gm.s_length = S;
        gm.factionsAmount = 8;

        menu.gameObject = menuGo;
        menu.gameManager = gm;
        menu.pauseMenu = pauseMenu;
        hud.gm = gm;
        hud.pauseMenu = pauseMenu;
        hud.attackDiceHUD = dice;
        dice.ar = result;
        hud.hudDebug = hudDebug;
        hudDebug.hud = hud;
        hudDebug.gm = gm;
        hud.hudFactionTurnLamps = lamps;
        // RN_CameraScript.Init narrows the visible band by this ratio: 1 - 2 * 0.15 leaves 0.7 of
        // the lower half-angle's tangent for the map.
        hud.backgroundHeightRatio = 0.15f;
        // Left of the phase panel and the END PHASE button, so that ATTACK, RAPID ATTACK and
        // FORTIFY never lie under them (the first button drawn takes the click).
        hud.fAdvanceButtonStartX = hud.X(640);
        pauseMenu.hud = hud;
        pauseMenu.gm = gm;
        earthCreator.gm = gm;
        earthCreator.hexUnitPrefab = hexPrefab;
        inputManager.gm = gm;
        ai.gm = gm;
        rnCamera.gm = gm;
        lineRenderer.gm = gm;
        foreach (RN_Tree tree in trees)
            tree.gm = gm;

        // Runs after all links are set, so it only fills art fields still left null.
        FillArt();
    }

    /// <summary>Centre of the hex at (col, row), odd rows shifted right, at height z.</summary>
    static Vector3 HexCentre(int col, int row, float z)
    {
        // This is the same formula RN_EarthCreator uses to place hexes. Cell (20, 9) is an odd
        // row, so it gets x = 20 * 3.464 + 1.732 ≈ 71.01 and y = -9 * 3 = -27.
        return new Vector3(col * R3 * S + (row % 2 == 1 ? R3 / 2 * S : 0f), -row * 1.5f * S, z);
    }

    // The hex: renderer, collider, troop number, level plane, flying text and robot.
    static RN_HexUnit HexPrefab(AudioClip[] sounds)
    {
        GameObject planeGo = new GameObject("NumberPlane");
        Add<MeshRenderer>(planeGo).material = Mat("digit");
        RN_NumberPlane numberPlane = Add<RN_NumberPlane>(planeGo);
        Engine.MakePrefab(planeGo);

        GameObject hexGo = new GameObject("HexUnit");
        Add<MeshRenderer>(hexGo).material = Mat("hex");
        BoxCollider box = Add<BoxCollider>(hexGo);
        box.center = Vector3.zero;
        // The collider covers one hex's width by one row's spacing: about 3.46 by 3 by 1.
        box.size = new Vector3(R3 * S, 1.5f * S, 1f);
        RN_HexUnit hex = Add<RN_HexUnit>(hexGo);
        hex.numberPlanePrefab = numberPlane;
        // The hex stands at the origin, so the world positions given to Make are also the
        // children's offsets from the hex.
        hex.textTextureManager = Add<RN_TextTextureManager>(Make("Number", hexGo, new Vector3(0f, -0.9f, -1.6f)));
        GameObject levelGo = Make("Level", hexGo, new Vector3(0f, 1f, -0.6f));
        Add<MeshRenderer>(levelGo).material = Mat("level");
        hex.starsTexturePlane = Add<RN_StarsTexturePlane>(levelGo);
        GameObject flyingGo = Make("FlyingInfoText", hexGo, new Vector3(0f, 0.5f, -3f));
        hex.flyingInfoText = Add<RN_FlyingInfoText>(flyingGo);
        // The flying text has its own text manager on its own object but shares the number-plane
        // prefab with the troop number.
        hex.flyingInfoText.textTextureManager = Add<RN_TextTextureManager>(flyingGo);
        hex.flyingInfoText.numberPlanePrefab = numberPlane;
        hex.robotMesh = Robot(hexGo, sounds);
        Engine.MakePrefab(hexGo);
        return hex;
    }

    // The robot's named children and where they sit (the robot stands at z = -1; -z is up).
    static readonly string[] RobotParts = { "Hat_Position", "Particle", "Shoulder_Strap_Right", "Shoulder_Strap_Left", "Stone_Position", "Rocket_Pod" };
    /// <summary>
    /// Matched to RobotParts index by index. Make sets these as world positions with the robot at z
    /// = -1, so a hat at -2.2 sits 1.2 above the robot.
    /// </summary>
    static readonly Vector3[] RobotPartPositions = { new Vector3(0f, 0f, -2.2f), new Vector3(0.4f, 0f, -1.6f), new Vector3(0.3f, 0f, -1.8f),
        new Vector3(-0.3f, 0f, -1.8f), new Vector3(-0.4f, 0f, -1.8f), new Vector3(0f, -0.2f, -2f) };
    static readonly string[] RobotClips = { "TripleRocketLaunchLoop", "RocketHatchClose", "TripleAttackLoop", "DeathForward", "DeathBackward",
        "Idle1", "Idle2", "ThrowRock_A", "ThrowRock_B", "SingleHeadShot_A", "SingleHeadShot_B" };
    /// <summary>
    /// Matched to RobotClips index by index; both arrays have eleven entries.
    /// </summary>
    static readonly float[] RobotClipLengths = { 2f, 0.5f, 1f, 1.5f, 1.5f, 2f, 2f, 0.8f, 0.6f, 0.8f, 0.5f };

    static RN_RobotMesh Robot(GameObject hexGo, AudioClip[] sounds)
    {
        GameObject robotGo = Make("Robot", hexGo, new Vector3(0f, 0f, -1f));
        // The robot gets two materials, body and rim, in that order.
        Add<MeshRenderer>(robotGo).materials = new Material[] { Mat("robot body"), Mat("robot rim") };
        Animation animation = Add<Animation>(robotGo);
        for (int i = 0; i < RobotClips.Length; i++)
            animation.AddClip(new AnimationClip(RobotClips[i], RobotClipLengths[i]), RobotClips[i]);
        Add<AudioSource>(robotGo).playOnAwake = false;
        RN_RobotMesh robot = Add<RN_RobotMesh>(robotGo);
        // The robot's collider is a child at the robot's own height, z = -1.
        BoxCollider box = Add<BoxCollider>(Make("Cylinder003", robotGo, new Vector3(0f, 0f, -1f)));
        box.center = Vector3.zero;
        box.size = new Vector3(1f, 1f, 1f);
        for (int i = 0; i < RobotParts.Length; i++)
            Make(RobotParts[i], robotGo, RobotPartPositions[i]);
        robot.meshNapoleonHatPrefab = Accessory("meshNapoleonHatPrefab");
        robot.meshShoulderStrapPrefab = Accessory("meshShoulderStrapPrefab");

        GameObject rocketGo = new GameObject("rocketPrefab");
        Add<MeshRenderer>(rocketGo).material = Mat("rocket");
        Add<AudioSource>(rocketGo).playOnAwake = false;
        robot.rocketPrefab = Add<RN_Rocket>(rocketGo);
        Make("Particle", rocketGo, new Vector3(0f, 0f, 0.5f));
        // The flame lasts 10 seconds and gets no RN_ParticleSystem, unlike the two explosions that
        // follow.
        robot.rocketPrefab.flame = Particles("flame", 10f, null, false);
        robot.rocketPrefab.explosionWithSound = Particles("explosionWithSound", 1f, sounds[RN_SoundManager.EXPLOSION_2]);
        robot.rocketPrefab.explosionWithoutSound = Particles("explosionWithoutSound", 1f, null);
        Engine.MakePrefab(rocketGo);

        GameObject stoneGo = new GameObject("stonePrefab");
        Add<MeshRenderer>(stoneGo).material = Mat("stone");
        Add<AudioSource>(stoneGo).playOnAwake = false;
        robot.stonePrefab = Add<RN_ThrowableStone>(stoneGo);
        Engine.MakePrefab(stoneGo);
        return robot;
    }

    static Transform Accessory(string name)
    {
        GameObject go = new GameObject(name);
        Add<MeshRenderer>(go).material = Mat(name);
        Engine.MakePrefab(go);
        return go.transform;
    }

    // A particle prefab; with a clip, an AudioSource that plays it when copied into the scene.
    static ParticleSystem Particles(string name, float duration, AudioClip clip, bool bRemovesItself = true)
    {
        GameObject go = new GameObject(name);
        ParticleSystem ps = Add<ParticleSystem>(go);
        ps.duration = duration;
        if (bRemovesItself)
            Add<RN_ParticleSystem>(go);
        if (clip != null)
        {
            AudioSource source = Add<AudioSource>(go);
            source.clip = clip;
            source.playOnAwake = true;
        }
        Engine.MakePrefab(go);
        return ps;
    }

    // RN_SoundManager's clips, named as its constants, in their order.
    static AudioClip[] SoundClips()
    {
        var clips = new List<AudioClip>();
        // A public int constant is taken only when its value equals the number of clips taken so
        // far, so each clip's index equals its constant. A constant met out of sequence is
        // skipped, and after a gap no later one can match.
        foreach (FieldInfo f in typeof(RN_SoundManager).GetFields(BindingFlags.Public | BindingFlags.Static))
            if (f.IsLiteral && f.FieldType == typeof(int) && (int)f.GetValue(null) == clips.Count)
                clips.Add(Clip(f.Name, 1));
        return clips.ToArray();
    }

    static AudioClip Clip(string name, int seconds)
    {
        // The length is in samples: one channel at 44100 Hz, so 60 seconds is 2,646,000 samples.
        return AudioClip.Create(name, seconds * 44100, 1, 44100, false, false);
    }

    static Material Mat(string name)
    {
        Material m = new Material();
        m.name = name;
        return m;
    }

    static Texture2D Tex(string name)
    {
        // Each placeholder texture is a blank 1 by 1 texture carrying only its name.
        Texture2D t = new Texture2D(1, 1);
        t.name = name;
        return t;
    }

    static GameObject Make(string name, GameObject parent = null, Vector3 position = default(Vector3))
    {
        GameObject go = new GameObject(name);
        // The position is set before parenting, and in Unity setting the parent this way keeps the
        // world position, so positions passed in are world coordinates.
        go.transform.position = position;
        if (parent != null)
            go.transform.parent = parent.transform;
        return go;
    }

    static T Add<T>(GameObject go) where T : Component
    {
        // Every added component is recorded for FillArt.
        T c = go.AddComponent<T>();
        built.Add(c);
        return c;
    }

    // Placeholder art: every empty public texture, font and style of every component built gets
    // one named after its field; the texture arrays of the table get named elements.
    static void FillArt()
    {
        foreach (Component c in built)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type t = f.FieldType;
                object value = f.GetValue(c);
                // Textures and fonts are filled only when null, so art set during Build is kept.
                if ((t == typeof(Texture) || t == typeof(Texture2D)) && value == null)
                    f.SetValue(c, Tex(f.Name));
                else if (t == typeof(Font) && value == null)
                    f.SetValue(c, new Font(f.Name));
                else if (t == typeof(GUIStyle))
                {
                    // A style is always written back; only its missing normal and hover
                    // backgrounds are added, the hover one named with ".hover".
                    GUIStyle gs = (GUIStyle)value ?? new GUIStyle();
                    if (gs.normal.background == null) gs.normal.background = Tex(f.Name);
                    if (gs.hover.background == null) gs.hover.background = Tex(f.Name + ".hover");
                    f.SetValue(c, gs);
                }
                else if (t.IsArray && TextureArrays.ContainsKey(f.Name))
                {
                    // A listed array is always replaced by a new one of the table's length,
                    // whatever the field held before.
                    Array a = Array.CreateInstance(t.GetElementType(), TextureArrays[f.Name]);
                    for (int i = 0; i < a.Length; i++)
                        a.SetValue(Tex(ElementName(f.Name, i)), i);
                    f.SetValue(c, a);
                }
            }
        }
    }

    static string ElementName(string field, int i)
    {
        // Digit elements 0 to 9 are named "digit 0" to "digit 9", 10 and 11 get plus and minus,
        // and 12 falls through to "digit 12".
        if (field == "digitTextures")
            return i == 10 ? "digit plus" : i == 11 ? "digit minus" : "digit " + i;
        if (field == "texNormalDice" || field == "texHighlightDice")
            return field + " " + (i + 1);   // named after the face it shows
        return field + " " + i;
    }
}
