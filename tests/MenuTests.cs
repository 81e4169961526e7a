/*
 * Tests of the main menu and its set-up screens, driven only through what the last GUI frame drew.
 * Buttons filters those calls by content prefix in drawing order, and Press clicks the centre of
 * one with the given mouse button. Row picks the colour buttons drawn at one height, and Colour
 * gives the texture name such a button shows for a colour id, so rows can be compared as ids. Each
 * test starts from the main menu that GameTest loads with its own settings file; one test restarts
 * the scene to check that settings persist.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    static RN_Menu Menu => Find<RN_Menu>();

    static string Colour(int id) => Menu.buttonTextures[id].name;

    /// <summary>The buttons of the last frame whose content starts so, in drawing order.</summary>
    static GUICall[] Buttons(string prefix) => Engine.LastGUI.Where(c => c.kind == "Button" && c.content.StartsWith(prefix)).ToArray();

    static void Press(GUICall call, int button = 0) => Engine.Click(call.rect.center.x, call.rect.center.y, button);

    /// <summary>Escape, once the menu has counted its 0.4 s.</summary>
    static void Escape()
    {
        Engine.Run(0.5f);
        Engine.PressKey(KeyCode.Escape);
    }

    /// <summary>
    /// Heights are compared exactly; at 430 the test finds the human players and at 550 the
    /// computers.
    /// </summary>
    static string[] Row(float y) => Buttons("buttonTextures").Where(c => c.rect.y == y).Select(c => c.content).ToArray();

    [Fact]
    public void MainMenuShowsItsButtonsArtAndVersion()
    {
        foreach (string s in new[] { "texMainMenuBackground", "texRobotArtwork", "texLogo", Gm.GetVersion(),
            "SINGLE PLAYER", "PASS 'N PLAY", "SETTINGS", "QUIT", "guiStyleCreditsButton", "gsLangEnglish.hover", "gsLangTurkish" })
            Assert.True(Shows(s), s);
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void TurkishFlagTranslatesTheMenuAndTheGameEnglishFlagReturns()
    {
        Click("gsLangTurkish");
        // The Turkish flag is now drawn hovered.
        Assert.True(Shows("TEK OYUNCU") && Shows("AYARLAR") && Shows("ÇIKIŞ") && Shows("gsLangTurkish.hover"));
        Click("gsLangEnglish");
        Assert.True(Shows("SINGLE PLAYER") && Shows("gsLangEnglish.hover"));

        // With Turkish chosen, a restart on the simple map with the tutorial on shows the turn
        // line and the welcome label in Turkish. The trailing space of the turn line belongs to
        // the exact match.
        Click("gsLangTurkish");
        PlayerPrefs.SetInt("Level", RN_GameManager.PHONE_LEVEL);
        PlayerPrefs.SetInt("Tutorial", 1);
        Start();
        Click("TEK OYUNCU");
        Click("OYNA!");
        Engine.Run(1f);
        Assert.True(Shows("Sıra 1. oyuncuda "));
        Assert.Contains(Engine.LastGUI, c => c.kind == "Label" && c.content.Contains("hoş geldiniz"));
    }

    [Fact]
    public void SettingsSwitchesTurnAndStaySetAfterANewStart()
    {
        RN_Dizgi[] qualities = Find<RN_PauseMenu>().dzgQualities;
        Click("SETTINGS");
        foreach (GUICall s in Buttons("gsO"))
            Press(s);
        Assert.Equal(new[] { "gsOff", "gsOff", "gsOff", "gsOn", "gsOn" }, Buttons("gsO").Select(c => c.content));
        // From the starting level 3, three presses reach 0 and the extra two leave it there;
        // likewise the seven forward presses stop at 5.
        for (int i = 0; i < 5; i++)
            Click("gsBackArrow");
        Assert.True(Shows(qualities[0].s));
        Assert.Equal(0, Gm.CurrentQuality());
        for (int i = 0; i < 7; i++)
            Click("gsForwardArrow");
        Assert.True(Shows(qualities[5].s));
        Assert.Equal(5, Gm.CurrentQuality());
        Click("BACK");
        Click("SINGLE PLAYER");
        // The back arrow of the set-up screen picks the simple map.
        Click("guiStyleArrowBack");
        Assert.True(Gm.IsPhoneMapOpen());
        Click("BACK");
        Click("SETTINGS");
        // Escape on the settings screen goes back to the main menu.
        Escape();
        Assert.True(Shows("SINGLE PLAYER"));

        QualitySettings.SetQualityLevel(3, true); // a new program starts at the engine's level
        Start();
        Click("SETTINGS");
        // After the restart the switches, quality 5, the simple map, sound, music and trees off,
        // and the tutorial and instant AI on are all kept.
        Assert.Equal(new[] { "gsOff", "gsOff", "gsOff", "gsOn", "gsOn" }, Buttons("gsO").Select(c => c.content));
        Assert.True(Shows(qualities[5].s));
        Assert.True(Gm.IsPhoneMapOpen());
        Assert.False(Gm.soundManager.IsSoundEnabled() || Gm.musicManager.IsMusicEnabled() || Gm.bAreTreesVisible);
        Assert.True(Gm.bIsTutorialOn && Gm.IsInstantAiOn());
    }

    [Fact]
    public void CreditsShowPageAThenPageBThenTheMenu()
    {
        // Each click on a credits page moves on to the next page.
        Click("guiStyleCreditsButton");
        Assert.True(Shows("guiStyleCreditsBackgroundA") && !Shows("SINGLE PLAYER"));
        Click("guiStyleCreditsBackgroundA");
        Assert.True(Shows("guiStyleCreditsBackgroundB"));
        Click("guiStyleCreditsBackgroundB");
        Assert.True(Shows("SINGLE PLAYER"));
    }

    [Fact]
    public void SinglePlayerSetUpStartsTheChosenGame()
    {
        Click("SINGLE PLAYER");
        // The set-up starts with two players; pressing the first colour button leaves colours 2
        // and 1.
        Press(Buttons("buttonTextures")[0]);
        Assert.Equal(new[] { Colour(2), Colour(1) }, Buttons("buttonTextures").Select(c => c.content));
        Click("guiStylePlus");
        Click("guiStylePlus");
        Click("guiStyleMinus");
        // Plus, plus, minus, plus ends with four players.
        Click("guiStylePlus");
        Assert.Equal(new[] { Colour(2), Colour(1), Colour(0), Colour(3) }, Buttons("buttonTextures").Select(c => c.content));
        Press(Buttons("buttonTextures")[1], 1);
        Press(Buttons("buttonTextures")[1]);
        // A right-click and then a left press on the second button leave three players.
        Assert.Equal(new[] { Colour(2), Colour(3), Colour(0) }, Buttons("buttonTextures").Select(c => c.content));
        Click("guiStyleArrowBack");
        Assert.True(Shows("SIMPLE MAP"));
        Click("guiStyleArrow");
        Assert.True(Shows("DETAILED MAP"));
        Click("guiStyleArrowBack");
        Click("BACK");
        Click("SINGLE PLAYER");
        Escape();
        Assert.True(Shows("QUIT"));

        Click("SINGLE PLAYER");
        Click("PLAY!");
        // The loading screen is drawn before any frame runs.
        Assert.True(Shows("texLoadingScreen"));
        Engine.Run(0.5f);
        Assert.True(Gm.IsPhoneMapOpen());
        RN_Faction[] f = Gm.factionsList.Take(Gm.factionsAmount).ToArray();
        Assert.Equal(new[] { 2, 3, 0 }, f.Select(x => x.iColorID));
        // The factions take the set-up colours in order: the first player is human and the others
        // are computers.
        Assert.Equal(new[] { false, true, true }, f.Select(x => x.bIsAi));
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void SetUpsNeverShareAColourAndStopAtEightPlayers()
    {
        Click("SINGLE PLAYER");
        for (int i = 0; i < 6; i++)
            Click("guiStylePlus");
        // Six presses give eight players, all with different colours, and the plus button is no
        // longer drawn.
        Assert.Equal(8, Buttons("buttonTextures").Select(c => c.content).Distinct().Count());
        Assert.Empty(Shown("Button", "guiStylePlus"));
        foreach (GUICall c in Buttons("buttonTextures"))
            Press(c);
        Assert.Equal(8, Buttons("buttonTextures").Select(c => c.content).Distinct().Count());

        Click("BACK");
        Click("PASS 'N PLAY");
        // The first plus adds humans and the last plus adds computers; three of each reach eight
        // players.
        for (int i = 0; i < 3; i++)
        {
            Press(Buttons("guiStylePlus")[0]);
            Press(Buttons("guiStylePlus").Last());
        }
        Assert.Equal(8, Buttons("buttonTextures").Length);
        Assert.Equal(8, Buttons("buttonTextures").Select(c => c.content).Distinct().Count());
        Assert.Empty(Shown("Button", "guiStylePlus"));
    }

    [Fact]
    public void PassNPlaySetUpPutsHumansFirstAndNeedsTwoPlayers()
    {
        Click("PASS 'N PLAY");
        Press(Buttons("guiStyleMinus")[0]);
        // With a single human, PLAY! is refused and the pass 'n play screen stays without loading.
        Assert.Single(Row(430));
        Click("PLAY!");
        Engine.Run(0.5f);
        Assert.True(Shows("PASS 'N PLAY") && !Shows("texLoadingScreen"));

        Press(Buttons("guiStylePlus")[0]);
        Press(Buttons("guiStylePlus").Last());
        Press(Buttons("guiStylePlus").Last());
        Press(Buttons("guiStylePlus").Last());
        Press(Buttons("buttonTextures").Last(), 1);
        Press(Buttons("guiStyleMinus").Last());
        Press(Buttons("guiStylePlus").Last());
        Press(Buttons("buttonTextures").Last());
        // Humans now have colours 0 and 1, and computers have 2 and 4.
        Assert.Equal(new[] { Colour(0), Colour(1) }, Row(430));
        Assert.Equal(new[] { Colour(2), Colour(4) }, Row(550));
        // Leaving with Escape and coming back keeps this set-up.
        Escape();
        Click("PASS 'N PLAY");
        Click("guiStyleArrowBack");
        Click("PLAY!");
        Engine.Run(0.5f);
        RN_Faction[] f = Gm.factionsList.Take(Gm.factionsAmount).ToArray();
        Assert.Equal(new[] { 0, 1, 2, 4 }, f.Select(x => x.iColorID));
        // Humans come first in the factions, then computers.
        Assert.Equal(new[] { false, false, true, true }, f.Select(x => x.bIsAi));
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Assert.False(Engine.QuitRequested);
        // In the stub, Application.Quit only raises this flag.
        Click("QUIT");
        Assert.True(Engine.QuitRequested);
    }
}
