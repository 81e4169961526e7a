/*
 * Tests the pause menu, the sound and music switches, tree visibility and the tutorial message
 * boxes. Each test drives the game with simulated clicks and time steps, then reads back the
 * recorded GUI calls and the game-manager state. The shared abstract base adds helpers that find a
 * drawn element and click its centre, and that hand a hex to a faction by clearing its troops,
 * running the capture and then setting the troops. The two concrete classes differ only in the
 * flag they pass to the base constructor, and only TutorialTests expects tutorial boxes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public abstract class PauseTutorialSoundTreeTest : GameTest
{
    protected PauseTutorialSoundTreeTest(bool tutorial) : base(tutorial) { }

    protected static void ClickOn(GUICall c) => Engine.Click(c.rect.center.x, c.rect.center.y);

    /// <summary>
    /// First throws when nothing was drawn with exactly this content, which fails the calling test.
    /// </summary>
    protected static GUICall Drawn(string content) => Engine.LastGUI.First(c => c.content == content);

    /// <summary>Clicks the on/off switch in the row of this settings label.</summary>
    protected static void ClickSwitch(string label)
    {
        // Single requires the label to be drawn exactly once.
        GUICall l = Shown("Label", label).Single();
        // The switch is the first Button whose top edge lies strictly inside the label's vertical
        // span, so a button whose top is level with the label's top is not matched.
        ClickOn(Engine.LastGUI.First(c => c.kind == "Button" && c.rect.y > l.rect.y && c.rect.y < l.rect.yMax));
    }

    /// <summary>
    /// Scans hex ids from 0 and returns the first one owned by the faction whose turn it is; it
    /// throws if that faction owns none.
    /// </summary>
    protected static int OwnHex() => Enumerable.Range(0, Gm.GetLandsAmount()).First(i => Hex(i).factionID == Gm.whoseTurn);

    /// <summary>Gives hex id to faction f with these troops, through the capture.</summary>
    protected static RN_HexUnit Own(int id, int f, int troops)
    {
        // Troops are cleared before CaptureAttempt and set again after it, so whatever the capture
        // does to the troop count is overwritten by the requested value.
        Hex(id).SetTroopsAmount(0, false);
        Hex(id).CaptureAttempt(f);
        Hex(id).SetTroopsAmount(troops, false);
        return Hex(id);
    }

    /// <summary>
    /// An entry of -1 in adjacentHexUnitIDs marks a missing neighbour and is dropped before the ids
    /// are resolved through Hex.
    /// </summary>
    protected static RN_HexUnit[] Neighbours(RN_HexUnit h) => h.adjacentHexUnitIDs.Where(i => i != -1).Select(Hex).ToArray();

    /// <summary>An own hex with at least two land neighbours.</summary>
    protected static RN_HexUnit OwnWithNeighbours() => Own(Gm.GetHexUnitArray().First(h => Neighbours(h).Length >= 2).id, 0, 900);
}

public class PauseSoundTreeTests : PauseTutorialSoundTreeTest
{
    /// <summary>
    /// Passing false means these tests run with the tutorial flag off.
    /// </summary>
    public PauseSoundTreeTests() : base(false) { }

    [Fact]
    public void PauseStopsComputerAndMapAndMainMenuAsksFirst()
    {
        StartSimpleSinglePlayer();
        // With the tutorial off, no balloon or box texture is drawn right after the start.
        Assert.DoesNotContain(Engine.LastGUI, c => c.content.StartsWith("texBalloon") || c.content == "texBox");
        ReinforceAndEndPhase(OwnHex());
        ClickEndPhase();
        Assert.Equal(1, Gm.whoseTurn);
        Click("guiStylePause");
        Assert.True(Gm.bIsGamePaused && Shows("MAIN MENU") && Shows("RESUME"));
        // The snapshot joins the phase, the unused reinforcements and the sum of troops plus extra
        // troops over all hexes; it must be unchanged after 10 seconds to show that nothing moved
        // while paused.
        string state = Gm.currentPhase + " " + Gm.nonUsedExtraTroopsForReinf + " " + Gm.GetHexUnitArray().Sum(h => h.troops + h.extraTroops);
        Engine.Run(10);
        Assert.Equal(state, Gm.currentPhase + " " + Gm.nonUsedExtraTroopsForReinf + " " + Gm.GetHexUnitArray().Sum(h => h.troops + h.extraTroops));
        Click("RESUME");
        // Waits at most 60 × 2 = 120 seconds of game time for the turn to come back to faction 0.
        for (int i = 0; i < 60 && Gm.whoseTurn != 0; i++)
            Engine.Run(2);
        Assert.Equal(0, Gm.whoseTurn);

        Click("guiStylePause");
        ClickHex(OwnHex());
        // A hex click while paused must leave no source hex selected.
        Assert.Equal(-1, Gm.inputManager.hexUnitSrcId);
        Click("MAIN MENU");
        // MAIN MENU opens a confirmation showing QUIT; RESUME from there returns to the
        // still-paused menu rather than to the game.
        Assert.True(Shows("QUIT") && !Shows("MAIN MENU"));
        Click("RESUME");
        Assert.True(Gm.bIsGamePaused && Shows("MAIN MENU"));
        Click("MAIN MENU");
        Click("QUIT");
        // One more frame lets the main menu draw before it is checked.
        Engine.Step();
        Assert.True(Shows("SINGLE PLAYER") && !Gm.hud.isGameOn);
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void PauseButtonTakesItsClickFromTheHexBeneath()
    {
        StartSimpleSinglePlayer();
        Rect p = Gm.hud.rectPauseButton;
        RaycastHit hit = default(RaycastHit);
        // Samples 20 x positions across the pause button and raycasts 2 pixels inside its bottom
        // edge, flipping GUI y to screen y with Screen.height; it keeps the first position whose
        // ray hits a hex collider, and hit keeps that hit.
        float x = Enumerable.Range(0, 20).Select(i => p.x + i * p.width / 20).First(f =>
            Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(f, Screen.height - p.yMax + 2, 0f)), out hit) && hit.collider.name.StartsWith("HexUnit "));
        // "HexUnit " is 8 characters long, so Substring(8) is the hex id; giving the hex to
        // faction 0 means a click that reached it would select it.
        Own(int.Parse(hit.collider.name.Substring(8)), 0, 5);
        // In GUI coordinates this is the same point the ray was cast through.
        Engine.Click(x, p.yMax - 2);
        Assert.True(Gm.bIsGamePaused);
        Assert.Equal(-1, Gm.inputManager.hexUnitSrcId);
    }

    /// <summary>Phase change, rapid attack with capture, then fortify; returns what plays.</summary>
    string PlayEvents()
    {
        ReinforceAndEndPhase(OwnHex());
        string s = Run("objects SoundManager");
        RN_HexUnit a = OwnWithNeighbours();
        // The neighbour gets one troop for faction 1 against a's 900, and the check below confirms
        // the rapid attack captured it.
        RN_HexUnit b = Own(Neighbours(a)[0].id, 1, 1);
        ClickHex(a.id);
        ClickHex(b.id);
        Click("gsRapidAttackEng");
        Assert.Equal(0, b.factionID);
        s += Run("objects explosion") + Run("objects Camera");
        Engine.Run(3);
        ClickHex(a.id);
        ClickHex(b.id);
        Click("gsFortifyEng");
        return s + Run("objects Camera");
    }

    [Fact]
    public void SoundPlaysTheEventsClipsOnlyWhenOn()
    {
        foreach (bool on in new[] { true, false })
        {
            // The preference is set before the game starts, once for each pass.
            PlayerPrefs.SetInt("Sound", on ? 1 : 0);
            StartSimpleSinglePlayer();
            string s = PlayEvents();
            // With sound on, every clip must appear in the collected output; with sound off, none
            // of them may.
            foreach (string clip in new[] { "playing DING", "playing EXPLOSION", "playing CAPTURED", "playing TANK_PALETTE" })
                Assert.True(on == s.Contains(clip), clip + " with sound " + on);
        }
    }

    [Fact]
    public void MusicTracksFollowOneAnotherWhenOn()
    {
        AudioSource music = Gm.musicManager.audio;
        for (int i = 0; i < 3; i++)
        {
            Assert.True(music.isPlaying);
            // Each wait runs just past the current clip's length, and music must still be playing
            // afterwards, so the tracks follow one another.
            Engine.Run(music.clip.length + 0.1f);
        }
        Click("SETTINGS");
        ClickSwitch("MUSIC");
        Engine.Run(200);
        Assert.False(music.isPlaying);
        // Even after 200 seconds with music off, nothing plays and the Music objects report
        // nothing.
        Assert.Equal(string.Empty, Run("objects Music"));
        ClickSwitch("MUSIC");
        Engine.Step();
        Assert.Contains("playing music", Run("objects Music"));
    }

    [Fact]
    public void TreesStandOnLandAndTheSwitchHidesAndShowsThem()
    {
        StartSimpleSinglePlayer();
        RN_Tree[] trees = Engine.SceneObjects().Select(g => g.GetComponent<RN_Tree>()).Where(t => t != null).ToArray();
        RN_Tree[] onLand = trees.Where(t => t.gameObject.activeSelf).ToArray();
        // The simple map has six trees, four of them active.
        Assert.Equal(new[] { 6, 4 }, new[] { trees.Length, onLand.Length });
        BoxCollider box = Hex(0).GetComponent<BoxCollider>();
        foreach (RN_Tree t in onLand)
            Assert.Equal(Hex(0).transform.position.z + box.center.z - box.size.z / 2, t.transform.position.z, 3);
        Click("guiStylePause");
        ClickSwitch("TREES");
        Assert.DoesNotContain(trees, t => t.gameObject.activeSelf);
        ClickSwitch("TREES");
        // Switching trees back on reactivates exactly the trees that were active before, in the
        // same order.
        Assert.Equal(onLand, trees.Where(t => t.gameObject.activeSelf));
    }
}

public class TutorialTests : PauseTutorialSoundTreeTest
{
    public TutorialTests() : base(true) { }

    static RN_MessageBoxManager Mb => Gm.hud.mbManager;

    /// <summary>
    /// A box counts as open while its English text is drawn anywhere.
    /// </summary>
    static bool Open(RN_MessageBox box) => Shows(box.textEng);

    /// <summary>Clicks the box a second after it showed; it closes.</summary>
    static void Close(RN_MessageBox box)
    {
        // Waits just over a second before clicking the label's centre, because the test below
        // shows an immediate click leaves a box open.
        Engine.Run(1.05f);
        Rect r = Shown("Label", box.textEng).Single().rect;
        Engine.Click(r.center.x, r.center.y);
        Assert.False(Open(box));
    }

    [Fact]
    public void TutorialShowsItsBoxesAlongTheFirstTurn()
    {
        StartSimpleSinglePlayer();
        Assert.True(Open(Mb.mbWelcome));
        ClickOn(Drawn(Mb.mbWelcome.textEng));
        Assert.True(Open(Mb.mbWelcome));
        // Each box in this list must be open once the one before it has been closed.
        foreach (RN_MessageBox box in new[] { Mb.mbWelcome, Mb.mbPause, Mb.mbReinforcement0, Mb.mbReinforcement1 })
        {
            Assert.True(Open(box));
            Close(box);
        }
        ClickHex(OwnHex());
        Assert.True(Open(Mb.mbReinforcement2));
        Close(Mb.mbReinforcement2);
        Rect s = Shown("HorizontalSlider", "").Single().rect;
        // Clicking the right end of the slider's track sets it to its maximum.
        Engine.Click(s.xMax, s.center.y);
        Assert.True(Open(Mb.mbReinforcement3));
        Close(Mb.mbReinforcement3);
        ClickEndPhase();
        Engine.Run(1);
        // mbAdvance0 must not show 1 second after the phase ends, but must show within 2.5
        // seconds.
        Assert.False(Open(Mb.mbAdvance0));
        Engine.Run(1.5f);
        Close(Mb.mbAdvance0);

        RN_HexUnit a = OwnWithNeighbours();
        RN_HexUnit[] n = Neighbours(a);
        Own(n[0].id, 1, 900);
        ClickHex(a.id);
        ClickHex(n[0].id);
        Assert.True(Open(Mb.mbAttack0));
        Click("gsAttackEng");
        Engine.Run(1.6f);
        Assert.True(Open(Mb.mbAttack1));
        Close(Mb.mbAttack1);
        Engine.Run(3);
        // Making n[1] an own hex with one troop turns the move from a into a fortify, which opens
        // mbFortify0.
        Own(n[1].id, 0, 1);
        ClickHex(a.id);
        ClickHex(n[1].id);
        Assert.True(Open(Mb.mbFortify0));
    }

    [Fact]
    public void TutorialSwitchInPauseTakesTheBoxesAwayAtOnce()
    {
        StartSimpleSinglePlayer();
        Click("guiStylePause");
        ClickSwitch("TUTORIAL");
        Click("RESUME");
        Engine.Step();
        Assert.False(Gm.bIsTutorialOn);
        Assert.DoesNotContain(Engine.LastGUI, c => c.content.StartsWith("texBalloon") || c.content == "texBox");

        // A battle while the tutorial is off, then the tutorial on again: the next battle shows its box.
        ReinforceAndEndPhase(OwnHex());
        Engine.Run(0.2f);
        RN_HexUnit a = OwnWithNeighbours();
        RN_HexUnit[] n = Neighbours(a);
        Own(n[0].id, 1, 900);
        // Both neighbours are enemies, so a second attack is still possible after the first one.
        Own(n[1].id, 1, 900);
        ClickHex(a.id);
        ClickHex(n[0].id);
        Click("gsAttackEng");
        Engine.Run(5);
        Click("guiStylePause");
        ClickSwitch("TUTORIAL");
        Click("RESUME");
        Engine.Step();
        // Turning the tutorial back on shows its current box at once.
        Assert.True(Shows(Mb.mbCurrent.textEng));
        ClickHex(a.id);
        ClickHex(n[1].id);
        Click("gsAttackEng");
        Engine.Run(1.6f);
        Assert.True(Open(Mb.mbAttack1));
    }
}
