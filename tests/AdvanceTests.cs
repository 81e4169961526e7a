/*
 * Tests of the attack and fortify phase on the simple single-player map. Each test first reaches
 * the attack phase through ToAdvancePhase. It then sets owners and troops of chosen hexes with
 * Arrange and drives the game by clicking hexes and the buttons of the last GUI frame, or by
 * calling the game manager directly. Neighbour picks hexes by adjacency rather than by fixed ids,
 * and SliderRange reads how many dice or troops the slider allows. Together the tests check
 * selection rules, camera focus, dice pairing, captures, fortify paths and the pathfinder.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class AdvanceTests : GameTest
{
    // A single-player game on the simple map, the reinforcements placed on one own hex, END PHASE.
    void ToAdvancePhase()
    {
        StartSimpleSinglePlayer();
        // The reinforcements go on the first hex owned by faction 0, the human.
        ReinforceAndEndPhase(Gm.GetHexUnitArray().First(h => h.factionID == 0).id);
        Engine.Run(0.2f);
        Assert.Equal(RN_GameManager.PHASE_ATTACK, Gm.currentPhase);
    }

    // Owner and troops of a few hexes, set through the game's own methods.
    static void Arrange(params (RN_HexUnit hex, int faction, int troops)[] hexes)
    {
        foreach (var h in hexes)
        {
            h.hex.factionID = h.faction;
            h.hex.SetTroopsAmount(h.troops, false);
        }
        // Called once after every hex is set, so the colouring sees the final owners.
        Gm.ColorAllHexUnitsToRegionDefault();
    }

    static RN_HexUnit Neighbour(RN_HexUnit h, params RN_HexUnit[] notNextTo)
    {
        // Ids of -1 are skipped. The result is the first neighbour that is none of notNextTo and
        // touches none of them; First throws when no hex qualifies, which fails the test. For
        // example, Neighbour(a, b) gives a hex beside a that is two steps from b.
        return h.adjacentHexUnitIDs.Where(i => i != -1).Select(Hex)
            .First(n => notNextTo.All(x => x != n && !x.adjacentHexUnitIDs.Contains(n.id)));
    }

    // The slider's min and max labels, drawn just after it.
    static string SliderRange()
    {
        var gui = Engine.LastGUI;
        // Only the first slider of the frame is read; with none the result is null.
        int i = gui.FindIndex(c => c.kind == "HorizontalSlider");
        // Relies on the two labels being the next two GUI calls, giving strings such as "1..3".
        return i < 0 ? null : gui[i + 1].content + ".." + gui[i + 2].content;
    }

    [Fact]
    public void AttackFocusesRollsAppliesAndReturnsRapidAttackRepeats()
    {
        ToAdvancePhase();
        RN_HexUnit a = Hex(60), b = Neighbour(a), one = Neighbour(a, b), far = Hex(125);
        Arrange((a, 0, 10), (b, 1, 2), (one, 0, 1), (far, 1, 3));
        RN_InputManager input = Gm.inputManager;

        // A hex with one troop is refused as the attack source, so the source stays -1.
        ClickHex(one.id);
        Assert.Equal(-1, input.hexUnitSrcId);
        ClickHex(a.id);
        // A hex that does not touch the source is refused as the target.
        ClickHex(far.id);
        Assert.Equal(-1, input.hexUnitDstId);
        ClickHex(a.id);
        ClickHex(b.id);
        // a has 10 troops, yet the slider only offers 1 to 3 attacking dice.
        Assert.Equal("1..3", SliderRange());

        Vector3 mapView = Camera.main.transform.position;
        Click("gsAttackEng");
        Engine.Run(0.5f);
        // After half a second the camera is still moving and has already left the map view by more
        // than one unit.
        Assert.True(Gm.rnCamera.IsFocusingNow() && (Camera.main.transform.position - mapView).magnitude > 1f);
        Assert.True(Shows("texAttackerBackground"));
        Engine.Run(1.7f);
        RN_AttackDiceResult r = Gm.attackDiceResult;
        var dice = Engine.LastGUI.Where(c => c.kind == "DrawTexture" && c.content.Contains("Dice ")).Select(c => c.content.Split(' ')[1]);
        // The drawn dice show the first three attacker values and the first two defender values,
        // in that order, while the troops are still unchanged.
        Assert.Equal(r.attackerDiceValues.Take(3).Concat(r.defenderDiceValues.Take(2)).Select(v => v.ToString()), dice);
        Assert.Equal((10, 2), (a.troops, b.troops));
        Engine.Run(2.5f);
        bool taken = r.defenderTroopsToLose == 2;
        // b had two troops, so losing two means a capture: the three dice move in and a keeps 10 -
        // 3 = 7. Otherwise each side just loses its share and b stays with faction 1.
        Assert.Equal(taken ? (7, 3, 0) : (10 - r.attackerTroopsToLose, 2 - r.defenderTroopsToLose, 1), (a.troops, b.troops, b.factionID));
        Assert.False(Gm.rnCamera.IsFocusingNow());
        Assert.True((Camera.main.transform.position - mapView).magnitude < 0.01f);

        // RAPID ATTACK over the sea link: until the hex is taken or one troop is left.
        RN_HexUnit usa = Hex(0), russia = Hex(RN_GameManager.USA_RUSSIA_CONNECTION_RUSSIA_PHONE);
        Arrange((usa, 0, 12), (russia, 1, 3));
        ClickHex(far.id);
        ClickHex(usa.id);
        ClickHex(russia.id);
        Click("gsRapidAttackEng");
        // Either Russia fell with troops left on both hexes, or the USA is down to one troop and
        // Russia still holds.
        Assert.True(russia.factionID == 0 ? russia.troops >= 1 && usa.troops >= 1 : usa.troops == 1 && russia.troops > 0);
        // The second material of the robot takes the colour of whoever owns Russia after the
        // fight.
        Assert.Equal(Gm.GetFaction(russia.factionID).normalColor, russia.robotMesh.renderer.materials[1].color);
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void FortifyMovesTroopsAlongOwnHexesWithTheLine()
    {
        ToAdvancePhase();
        // d touches c but neither is it a nor does it touch a, so d is reached only through c.
        // Every neighbour of cut is then given to faction 1, which leaves cut owned but walled in.
        RN_HexUnit a = Hex(60), c = Neighbour(a), d = Neighbour(c, a), cut = Hex(17);
        Arrange((a, 0, 6), (c, 0, 1), (d, 0, 2), (cut, 0, 1));
        foreach (int n in cut.adjacentHexUnitIDs.Where(i => i != -1))
            Arrange((Hex(n), 1, 1));

        ClickHex(a.id);
        ClickHex(d.id);
        // One of a's six troops must stay, so 1 to 5 can move.
        Assert.Equal("1..5", SliderRange());
        LineRenderer line = Find<LineRenderer>();
        Assert.True(line.enabled);
        // The line runs from a to d.
        Assert.Equal((a.transform.position.x, d.transform.position.y), (line.GetPosition(0).x, line.GetPosition(1).y));

        Rect slider = Engine.LastGUI.First(g => g.kind == "HorizontalSlider").rect;
        Engine.Click(slider.x + slider.width / 4, slider.center.y);   // 1 + 4 / 4 = 2
        Click("gsFortifyEng");
        // 6 - 2 = 4 stay on a, and 2 + 2 = 4 land on d.
        Assert.Equal((4, 4), (a.troops, d.troops));
        Assert.Equal("1..3", SliderRange());

        ClickHex(a.id);
        ClickHex(cut.id);
        // cut can only be reached across enemy hexes, so it is refused and the line is hidden.
        Assert.Equal(-1, Gm.inputManager.hexUnitDstId);
        Assert.False(line.enabled);
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void DiceRulePairsHighestFirstAndTheAttackerMustBeatByTwo()
    {
        ToAdvancePhase();
        RN_HexUnit a = Hex(60), b = Neighbour(a);
        RN_AttackDiceResult r = Gm.attackDiceResult;
        int attackerLosses = 0, defenderLosses = 0;
        for (int roll = 0; roll < 300; roll++)
        {
            // n cycles 1, 2, 3 on every roll and the defender count changes every third roll, so
            // the nine combinations repeat through the 300 rolls.
            int n = 1 + roll % 3, defenders = 1 + roll / 3 % 3;
            Arrange((a, 0, 9), (b, 1, defenders));
            Gm.CalculateAttack(a.id, b.id, n);
            int[] att = r.attackerDiceValues.Take(n).ToArray(), def = r.defenderDiceValues.Take(r.defenderDiceAmount).ToArray();
            // The defender rolls one die per troop, at most two.
            Assert.Equal((n, Math.Min(defenders, 2)), (r.attackerDiceAmount, r.defenderDiceAmount));
            Assert.True(att.Concat(def).All(v => v >= 1 && v <= 6));
            Assert.Equal(att.OrderByDescending(v => v), att);
            Assert.Equal(def.OrderByDescending(v => v), def);
            int pairs = Math.Min(att.Length, def.Length);
            // The i-th highest dice are paired. The attacker wins a pair only by two or more: 5
            // against 3 wins, while 5 against 4 or a tie loses.
            int won = Enumerable.Range(0, pairs).Count(i => att[i] >= def[i] + 2);
            Assert.Equal((pairs - won, won), (r.attackerTroopsToLose, r.defenderTroopsToLose));
            attackerLosses += pairs - won;
            defenderLosses += won;
        }
        // Over 300 rolls both sides must have lost troops at least once.
        Assert.True(attackerLosses > 0 && defenderLosses > 0);
    }

    [Fact]
    public void CaptureTakesTheHexItsColourAndMovesTheDiceIn()
    {
        ToAdvancePhase();
        RN_HexUnit a = Hex(60), b = Neighbour(a);
        Arrange((a, 0, 6), (b, 1, 2));
        RN_AttackDiceResult r = Gm.attackDiceResult;
        // With two troops left the hex cannot be captured.
        Assert.False(b.CaptureAttempt(0));
        Assert.Equal(1, b.factionID);

        // 6 beats 3 by three and 4 loses to 3, so each side loses one: a goes from 6 to 5 and b
        // from 2 to 1.
        r.Set(a.id, b.id, 3, 2, 0, 1, 1, 1, new[] { 6, 4, 1 }, new[] { 3, 3 });
        Gm.ExecuteAttackResult();
        Assert.Equal((5, 1, 1), (a.troops, b.troops, b.factionID));

        ClickHex(a.id);
        ClickHex(b.id);
        // 6 beats 2, so the last defender falls and the three dice move in: a goes from 5 to 2 and
        // b has 3.
        r.Set(a.id, b.id, 3, 1, 0, 1, 0, 1, new[] { 6, 5, 1 }, new[] { 2 });
        Gm.ExecuteAttackResult();
        Assert.Equal((2, 3, 0), (a.troops, b.troops, b.factionID));
        Assert.Equal(a.renderer.material.GetTexture("_MainTex"), b.renderer.material.GetTexture("_MainTex"));
        Assert.Equal(Gm.GetFaction(0).normalColor, b.robotMesh.renderer.materials[1].color);
        // The source and target chosen before the capture are cleared by it.
        Assert.Equal((-1, -1), (Gm.inputManager.hexUnitSrcId, Gm.inputManager.hexUnitDstId));
    }

    [Fact]
    public void PathfinderReachesOwnHexesThroughOwnHexesOnly()
    {
        ToAdvancePhase();
        RN_HexUnit a = Hex(60), c = Neighbour(a), d = Neighbour(c, a), cut = Hex(17);
        Arrange((a, 0, 2), (c, 0, 1), (d, 0, 1), (cut, 0, 1));
        foreach (int n in cut.adjacentHexUnitIDs.Where(i => i != -1))
            Arrange((Hex(n), 1, 1));
        RN_Pathfinder p = Gm.pathfinder;

        p.StartDetectingReachableHexUnits(a.id);
        Assert.True(p.IsDstReachable(a.id) && p.IsDstReachable(c.id) && p.IsDstReachable(d.id));
        // Neither cut nor its enemy neighbour can be reached.
        Assert.False(p.IsDstReachable(cut.id) || p.IsDstReachable(cut.adjacentHexUnitIDs.First(i => i != -1)));

        // c is taken by the enemy and d's other neighbours are too, which cuts d off from a.
        Arrange((c, 1, 1));
        foreach (int n in d.adjacentHexUnitIDs.Where(i => i != -1 && i != c.id))
            Arrange((Hex(n), 1, 1));
        p.StartDetectingReachableHexUnits(a.id);
        Assert.False(p.IsDstReachable(d.id));
    }
}
