using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the scene of example/ as the program does, with its own settings file, and clicks
/// what the last frame drew.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

    protected GameTest() : this(tutorial: false) { }

    protected GameTest(bool tutorial)
    {
        Engine.Reset();
        RN_Language.SetLanguage(RN_Language.Language.ENGLISH);
        GameScene.bIsDebug = false;
        PlayerPrefs.FilePath = prefsFile;
        PlayerPrefs.SetInt("Tutorial", tutorial ? 1 : 0);
        Engine.RegisterScene(GameScene.Name, GameScene.Build);
        Start();
    }

    /// <summary>Loads the scene anew, as a new start of the program with the same settings.</summary>
    protected void Start()
    {
        Engine.LoadScene(GameScene.Name);
        Engine.Step();
    }

    public void Dispose()
    {
        Engine.Reset();
        PlayerPrefs.FilePath = null;
        File.Delete(prefsFile);
    }

    protected static T Find<T>() where T : Component
    {
        return Engine.SceneObjects().Select(go => go.GetComponent<T>()).First(c => c != null);
    }

    protected static RN_GameManager Gm => Find<RN_GameManager>();

    protected static RN_HexUnit Hex(int id) => Gm.BringHexUnitByID(id);

    protected static GUICall[] Shown(string kind, string content)
    {
        return Engine.LastGUI.Where(c => c.kind == kind && c.content == content).ToArray();
    }

    protected static bool Shows(string content) => Engine.LastGUI.Any(c => c.content == content);

    /// <summary>Clicks the middle of the last frame's button that shows this content.</summary>
    protected static void Click(string content, int button = 0)
    {
        GUICall call = Shown("Button", content).FirstOrDefault();
        Assert.True(call != null, "no button \"" + content + "\" on screen");
        Engine.Click(call.rect.center.x, call.rect.center.y, button);
    }

    protected static string Run(string commands)
    {
        var o = new StringWriter();
        foreach (string line in commands.Split('\n'))
            Commands.Execute(line, o);
        return o.ToString();
    }

    protected static void ClickHex(int id)
    {
        Assert.Equal(string.Empty, Run("click-object HexUnit " + id));
    }

    protected static void StartSinglePlayer()
    {
        Click("SINGLE PLAYER");
        Click("PLAY!");
        Engine.Run(0.5f);
    }

    /// <summary>A single-player game on the simple map, chosen as the saved map.</summary>
    protected void StartSimpleSinglePlayer()
    {
        PlayerPrefs.SetInt("Level", RN_GameManager.PHONE_LEVEL);
        Start();
        StartSinglePlayer();
    }

    protected static void ClickEndPhase()
    {
        Rect r = Shown("DrawTexture", "texEndPhaseButtonEng")[0].rect;
        Engine.Click(r.center.x, r.center.y);
    }

    /// <summary>Places all the reinforcements on this hex through the slider, then END PHASE.</summary>
    protected static void ReinforceAndEndPhase(int id)
    {
        ClickHex(id);
        Rect slider = Engine.LastGUI.First(c => c.kind == "HorizontalSlider").rect;
        Engine.Click(slider.xMax, slider.center.y);
        ClickEndPhase();
    }
}
