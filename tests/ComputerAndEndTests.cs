using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The computer's turn, its scoring, and the ends of a game, on the simple map with INSTANT AI on.
/// </summary>
public class ComputerAndEndTests : GameTest
{
    /// <summary>
    /// A single player game against that many computers; then every land belongs to faction
    /// owner with level 1 and one troop, except the hexes given as { id, faction, level, troops }.
    /// </summary>
    protected void Arrange(int computers, int owner, params int[][] hexes)
    {
        PlayerPrefs.SetInt("Level", RN_GameManager.PHONE_LEVEL);
        PlayerPrefs.SetInt("InstantAi", 1);
        Start();
        Click("SINGLE PLAYER");
        for (int i = 1; i < computers; i++)
            Click("guiStylePlus");
        Click("PLAY!");
        Engine.Run(0.5f);
        for (int i = 0; i < Gm.GetLandsAmount(); i++)
            Set(new[] { i, owner, 1, 1 });
        foreach (int[] h in hexes)
            Set(h);
        Gm.ColorAllHexUnitsToRegionDefault();
    }

    static void Set(int[] h)
    {
        Hex(h[0]).factionID = h[1];
        Hex(h[0]).SetLevel(h[2]);
        Hex(h[0]).SetTroopsAmount(h[3], false);
    }

    // The computer (faction 1) holds hex 47 with 20 troops and the pair 122 (facing 121 across
    // the sea) and 125 (behind it); 30 and 48 are the human's hexes of level 2 and 3.
    void ArrangeNeighbourhood()
    {
        Arrange(1, 0, new[] { 47, 1, 2, 20 }, new[] { 30, 0, 2, 1 }, new[] { 48, 0, 3, 4 },
            new[] { 122, 1, 1, 1 }, new[] { 125, 1, 1, 3 });
    }

    static int Lamps() => Engine.LastGUI.Count(c => c.kind == "DrawTexture" && c.content.StartsWith("texLampOn"));

    static int TotalTroops() => Gm.GetHexUnitArray().Sum(h => h.troops);

    [Fact]
    public void ComputerPlaysItsWholeTurnByItselfAndHandsItBack()
    {
        ArrangeNeighbourhood();
        ReinforceAndEndPhase(0);
        ClickEndPhase();
        Assert.True(Shows("It is Player 2's (AI) turn."));

        int frames = 0;
        while (Gm.currentPhase == RN_GameManager.PHASE_REINFORCE && frames++ < 60)
            Engine.Step();
        // Its 3 troops go to 47, the hex in most need (and its first hex, should the draw fail).
        Assert.Equal(23, Hex(47).troops);
        int placed = TotalTroops();

        while (Gm.whoseTurn != 0 && frames++ < 60)
            Engine.Step();
        Assert.True(frames < 60, "the computer's turn took " + frames + " frames");
        Assert.True(TotalTroops() < placed);   // it attacked: every dice round costs a troop
        Assert.Equal(1, Hex(125).troops);      // it fortified 122 with all that 125 could give
        Assert.True(Shows("It is Player 1's turn."));
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void ComputerScoresTheLandsAndKeepsTheTenBestInOrder()
    {
        ArrangeNeighbourhood();
        Gm.EndTurnForCurrentFaction();   // the computer's StartTurn scores every land

        // 30: (2*10 + 2*(5*1 + 2)) tripled, as its one troop * 6 < the 20 beside it; 48 (4 troops)
        // is not tripled: 3*10 + 2*7; 47, its own: 2*10 + 2*9 - 20/5; 122: 10 + 2*2; then the
        // best of the hexes out of reach, halved: 49, (10 + 2*(3 + 5)) / 2.
        int[] ids = { 30, 31, 60, 46, 59, 48, 47, 121, 122, 49 };
        Assert.Equal(new[] { 102, 90, 84, 78, 72, 44, 34, 20, 14, 13 }, ids.Select(i => Hex(i).aiScore));
        RN_MaxHexUnitScoreList list = Gm.ai.GetComponent<RN_MaxHexUnitScoreList>();
        Assert.Equal(ids, Enumerable.Range(0, list.GetLength()).Select(list.GetHexIdByIndex));
        Assert.Equal(0, Hex(125).aiScore);   // its own hex with no foreign neighbour
        Assert.Equal(7, Hex(0).aiScore);     // (10 + 2*2) / 2
    }

    [Fact]
    public void LastCaptureDefeatsTheComputerShowsVictoryAndItsButtonTheMainMenu()
    {
        Arrange(1, 0, new[] { 47, 1, 1, 1 }, new[] { 46, 0, 1, 50 });
        ReinforceAndEndPhase(0);
        ClickHex(46);
        ClickHex(47);
        Click("gsRapidAttackEng");
        Assert.True(Shows(Gm.GetFaction(1).dzgColorName.s + " faction is defeated!"));
        Assert.Equal(1, Lamps());
        Assert.False(Shows("VICTORY!"));

        Engine.Run(2f);
        Assert.True(Shows("VICTORY!"));
        Assert.False(Gm.musicManager.IsMusicEnabled());
        Assert.Equal(1, PlayerPrefs.GetInt("Music", 0));   // the end screen keeps the MUSIC setting
        Click("MAIN MENU");
        Assert.True(Shows("SINGLE PLAYER"));
        Assert.True(Gm.musicManager.IsMusicEnabled());
    }

    // A capture as ExecuteAttackResult applies it: the defender loses all its troops to one die.
    static void Capture(int src, int dst)
    {
        Hex(src).SetTroopsAmount(5, false);
        Gm.attackDiceResult.Set(src, dst, 1, 1, Hex(src).factionID, Hex(dst).factionID, 0, Hex(dst).troops,
            new[] { 6 }, new[] { 1 });
        Gm.ExecuteAttackResult();
    }

    [Fact]
    public void CapturesDefeatFactionsAndEndTheGameAsTheChecksSay()
    {
        // Computer 1 holds all but hex 0 and 18 (the human's) and 125 (computer 2's).
        Arrange(2, 1, new[] { 0, 0, 1, 1 }, new[] { 18, 0, 1, 1 }, new[] { 125, 2, 1, 1 });
        Capture(122, 125);
        Engine.Step();
        Assert.True(Gm.GetFaction(2).bIsDefeated);
        Assert.True(Shows(Gm.GetFaction(2).dzgColorName.s + " faction is defeated!"));
        Assert.Equal(2, Lamps());
        Gm.whoseTurn = 1;
        Gm.EndTurnForCurrentFaction();
        Assert.Equal(0, Gm.whoseTurn);   // computer 2's turn is skipped

        Engine.Run(2.5f);
        Assert.False(Shows("VICTORY!") || Shows("DEFEAT!"));
        Capture(1, 18);   // the human keeps hex 0 alone and plays on
        Engine.Run(2.5f);
        Assert.False(Shows("VICTORY!") || Shows("DEFEAT!"));
        Capture(1, 0);
        Engine.Run(2.5f);
        Assert.True(Shows("DEFEAT!"));
    }
}
