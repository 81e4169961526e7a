/*
 * Tests the game setup for each map level, the reinforce phase driven through the slider, turn
 * passing that skips defeated factions, the debug start, the reinforcement formula and the digits
 * a hex shows. The helpers read one hex's line from the `objects` dump, recompute the expected
 * reinforcements, and find the END PHASE button as a texEmpty Button drawn at the same position as
 * its texture. Other helpers click the reinforcement slider at a fraction of its width and sample
 * lamp brightness over 30 frames. Each test starts its own game, and most end by checking that the
 * engine logged no errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TurnTests : GameTest
{
    // The hex's line of `objects`: what its renderers show.
    static string HexLine(int id)
    {
        // Matching "HexUnit id (" rather than the bare id keeps hex 1 from matching the line of
        // hex 10.
        return Run("objects HexUnit " + id).Split('\n').First(l => l.StartsWith("HexUnit " + id + " ("));
    }

    static int ExpectedReinforcements(int faction)
    {
        // Example: levels 3, 3, 3, 3, 2 sum to 14/3 ≈ 4.67, which rounds to 5. Since the sum is a
        // multiple of one third, it is never exactly .5, so the rounding mode does not matter; the
        // result is at least 3.
        double sum = Gm.GetHexUnitArray().Where(h => h.factionID == faction).Sum(h => h.level / 3.0);
        return Math.Max(3, (int)Math.Round(sum));
    }

    static GUICall EndPhaseButton()
    {
        Rect r = Shown("DrawTexture", "texEndPhaseButtonEng").Single().rect;
        // Returns null when no invisible button sits at exactly the texture's x and y, which the
        // tests read as END PHASE not being offered.
        return Shown("Button", "texEmpty").FirstOrDefault(c => c.rect.x == r.x && c.rect.y == r.y);
    }

    // Clicks the reinforcement slider at this fraction of its track.
    static void Slide(float f)
    {
        Rect r = Engine.LastGUI.Single(c => c.kind == "HorizontalSlider").rect;
        // f = 1 clicks the right end of the track, which places every remaining troop.
        Engine.Click(r.x + f * r.width, r.center.y);
    }

    static void EndPhase()
    {
        GUICall b = EndPhaseButton();
        Assert.True(b != null, "END PHASE is not offered");
        Engine.Click(b.rect.center.x, b.rect.center.y);
    }

    // The brightest each faction's lamp (by colour id) gets over a second: the turn's lamp pulses.
    static Dictionary<string, float> LampPeaks()
    {
        var peaks = new Dictionary<string, float>();
        for (int i = 0; i < 30; i++)
        {
            Engine.Step();
            // Content may be null, so it is coalesced; GetValueOrDefault starts each lamp at 0,
            // and only the red channel is kept.
            foreach (GUICall c in Engine.LastGUI.Where(c => (c.content ?? "").StartsWith("texLampOn")))
                peaks[c.content] = Math.Max(c.color.r, peaks.GetValueOrDefault(c.content));
        }
        return peaks;
    }

    static RN_HexUnit FirstHex(Func<RN_HexUnit, bool> which) => Gm.GetHexUnitArray().First(which);

    [Fact]
    public void NewGameSharesOutEachMapAndSetsUpTheFirstTurn()
    {
        foreach (int level in new[] { RN_GameManager.PHONE_LEVEL, RN_GameManager.NORMAL_LEVEL })
        {
            PlayerPrefs.SetInt("Level", level);
            Start();
            Click("SINGLE PLAYER");
            Click("PLAY!");
            Engine.Run(0.1f);
            // Each 'X' in the chosen map text counts as one hex.
            var map = Resources.Load(level == RN_GameManager.NORMAL_LEVEL ? "MapDetailed" : "MapSimple") as TextAsset;
            RN_GameManager gm = Gm;
            List<RN_HexUnit> hexes = gm.GetHexUnitArray();
            Assert.Equal(map.text.Count(ch => ch == 'X'), hexes.Count);
            Assert.Equal(hexes.Count, gm.GetLandsAmount());
            string[] shown = Run("objects HexUnit").Split('\n');
            foreach (RN_HexUnit h in hexes)
            {
                Assert.InRange(h.factionID, 0, gm.factionsAmount - 1);
                Assert.InRange(h.troops, 1, 8);
                Assert.InRange(h.level, 1, 3);
                RN_Faction owner = gm.GetFaction(h.factionID);
                Assert.Contains(" | texColorful " + owner.iColorID + " | digit " + h.troops + " | level" + h.level + " |",
                    shown.First(l => l.StartsWith("HexUnit " + h.id + " (")));
                Assert.Equal(owner.normalColor, h.robotMesh.renderer.materials[1].color);
                // Adjacency must be symmetric: every listed neighbour lists this hex back.
                foreach (int n in h.adjacentHexUnitIDs.Where(n => n != -1))
                    Assert.Contains(h.id, hexes[n].adjacentHexUnitIDs);
            }
            int russia = level == RN_GameManager.NORMAL_LEVEL ? RN_GameManager.USA_RUSSIA_CONNECTION_RUSSIA_NORMAL : RN_GameManager.USA_RUSSIA_CONNECTION_RUSSIA_PHONE;
            Assert.Contains(russia, hexes[0].adjacentHexUnitIDs);
            Assert.True(Shows("It is Player 1's turn."));
            // Exactly two lamps are lit at the start.
            Assert.Equal(2, Engine.LastGUI.Count(c => (c.content ?? "").StartsWith("texLampOn")));
            Assert.True(Shows("texPhasesEng") && Shows("texPhaseArrow"));
            Assert.Equal(RN_GameManager.PHASE_REINFORCE, Gm.currentPhase);
            Assert.Equal(ExpectedReinforcements(0), Gm.totalExtraTroopsForReinf);
            Assert.True(Shown("Label", Gm.totalExtraTroopsForReinf.ToString()).Length == 1);
        }
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void ReinforcePlacesTroopsThroughTheSliderThenEndsThePhase()
    {
        StartSimpleSinglePlayer();
        int total = Gm.totalExtraTroopsForReinf;
        // Clicking another faction's hex selects nothing and shows no slider.
        ClickHex(FirstHex(h => h.factionID != 0).id);
        Assert.Equal(-1, Gm.inputManager.hexUnitSrcId);
        Assert.DoesNotContain(Engine.LastGUI, c => c.kind == "HorizontalSlider");

        RN_HexUnit hex = FirstHex(h => h.factionID == 0);
        int before = hex.troops;
        ClickHex(hex.id);
        Assert.True(Shows("0") && Shows(total.ToString()));
        Slide(0.5f);
        // The midpoint places some but not all troops, and END PHASE stays hidden while troops
        // remain.
        Assert.InRange(hex.extraTroops, 1, total - 1);
        Assert.True(Shown("Label", (total - hex.extraTroops).ToString()).Any());
        Assert.Null(EndPhaseButton());

        Slide(1f);
        Assert.Equal(total, hex.extraTroops);
        Assert.Equal(0, Gm.nonUsedExtraTroopsForReinf);
        EndPhase();
        Assert.Equal(RN_GameManager.PHASE_ATTACK, Gm.currentPhase);
        Assert.Equal(before + total, hex.troops);
        Assert.Equal(0, hex.extraTroops);
        // Digits are listed ones first, so a total of 12 expects "digit 2 | digit 1 | digit plus".
        Assert.Contains("digit " + total % 10 + (total >= 10 ? " | digit " + total / 10 : "") + " | digit plus", HexLine(hex.id));
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void EndTurnPassesToTheNextFactionNotDefeated()
    {
        PlayerPrefs.SetInt("Level", RN_GameManager.PHONE_LEVEL);
        Start();
        Click("PASS 'N PLAY");
        Click("guiStylePlus");   // the humans' +: three humans
        Click("PLAY!");
        Engine.Run(0.5f);
        // Moving faction 1's hexes to faction 0 leaves faction 1 with no hexes before the defeat
        // check.
        foreach (RN_HexUnit h in Gm.GetHexUnitArray().Where(h => h.factionID == 1))
            h.factionID = 0;
        Gm.CheckIfFactionIsDefeated(1);

        ClickHex(FirstHex(h => h.factionID == 0).id);
        Slide(1f);
        EndPhase();
        Engine.Run(0.2f);
        EndPhase();
        Engine.Step();
        // Faction 1 is skipped, so the turn goes from faction 0 straight to faction 2.
        Assert.Equal(2, Gm.whoseTurn);
        Assert.Equal(RN_GameManager.PHASE_REINFORCE, Gm.currentPhase);
        Assert.Equal(ExpectedReinforcements(2), Gm.nonUsedExtraTroopsForReinf);
        Assert.True(Shows("It is Player 3's turn."));
        Dictionary<string, float> peaks = LampPeaks();
        Assert.Equal(new[] { "texLampOn 0", "texLampOn 2" }, peaks.Keys.OrderBy(k => k));
        // The current faction's lamp pulses above 0.9 while faction 0's stays below 0.86.
        Assert.True(peaks["texLampOn 2"] > 0.9f && peaks["texLampOn 0"] < 0.86f);
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void DebugStartPlaysTheSimpleMapWithTheDebugFactions()
    {
        // The static debug flag must be set before Start.
        GameScene.bIsDebug = true;
        Start();
        Engine.Run(0.2f);
        Assert.True(Gm.IsPhoneMapOpen());
        Assert.False(Shows("SINGLE PLAYER"));
        Assert.Equal(RN_GameManager.MAX_FACTIONS, Gm.factionsAmount);
        for (int i = 0; i < Gm.factionsAmount; i++)
        {
            RN_Faction f = Gm.GetFaction(i);
            Assert.True(f.id == i && f.iColorID == i && !f.bIsAi && f.bDestinedToFail == (i != 0));
        }
        Assert.True(Shows(Find<RN_HUD_Debug>().debugLine));
        Assert.False(Shows("It is Player 1's turn."));
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void ReinforcementsAreTheRoundedLevelsOverThreeAtLeastThree()
    {
        StartSimpleSinglePlayer();
        List<RN_HexUnit> hexes = Gm.GetHexUnitArray();
        // Faction 0's levels, the faction's doom, and the count they give.
        var cases = new (int[] levels, bool doomed, int expected)[] {
            (new[] { 3, 3 }, false, 3),                 // 2: the minimum
            (new[] { 3, 3, 3, 3, 2 }, false, 5),        // 4.67 rounds up
            (new[] { 3, 3, 3, 3, 1 }, false, 4),        // 4.33 rounds down
            (new[] { 3, 3, 3, 3, 3, 3, 3 }, true, 3) }; // destined to fail
        foreach (var c in cases)
        {
            // Every hex goes to faction 1 first; then the first hexes get the case's levels for
            // faction 0 with 2 pending troops each, which SetPhase must clear.
            foreach (RN_HexUnit h in hexes)
                h.factionID = 1;
            for (int i = 0; i < c.levels.Length; i++)
            {
                hexes[i].factionID = 0;
                hexes[i].SetLevel(c.levels[i]);
                hexes[i].SetExtraTroops(2);
            }
            Gm.GetFaction(0).bDestinedToFail = c.doomed;
            Gm.SetPhase(RN_GameManager.PHASE_REINFORCE);
            Assert.Equal(c.expected, Gm.totalExtraTroopsForReinf);
            Assert.Equal(c.expected, Gm.nonUsedExtraTroopsForReinf);
            Assert.All(hexes, h => Assert.Equal(0, h.extraTroops));
        }
    }

    [Fact]
    public void HexShowsItsTroopsOrThePendingExtraTroops()
    {
        StartSimpleSinglePlayer();
        RN_HexUnit hex = Hex(0);
        hex.SetTroopsAmount(30, false);
        // With true the amount is added: 30 + (-7) = 23, which shows as digit 3 then digit 2.
        hex.SetTroopsAmount(-7, true);
        Assert.Equal(23, hex.GetTroopsAmount());
        Assert.Contains("| digit 3 | digit 2 | level", HexLine(0));
        hex.SetExtraTroops(4);
        // 4 plus 1 gives 5 pending troops, shown with a plus sign in place of the troop count.
        hex.SetExtraTroops(1, true);
        Assert.Equal(5, hex.extraTroops);
        Assert.Contains("| digit 5 | digit plus | level", HexLine(0));
        hex.SetExtraTroops(120, true);
        // Adding 120 gives 125, shown as 5, 2, 1 and a plus sign.
        Assert.Contains("| digit 5 | digit 2 | digit 1 | digit plus | level", HexLine(0));
        hex.SetExtraTroops(0, false);
        // Setting the pending troops to 0 brings back the troop display.
        Assert.Contains("| digit 3 | digit 2 | level", HexLine(0));
        hex.SetTroopsAmount(1, false);
        Assert.False(hex.HasMoreThanOneTroop());
        Assert.Contains("| digit 1 | level", HexLine(0));
    }
}
