using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MainMenuShowsItsButtonsArtAndVersion()
    {
        foreach (string s in new[] { "texMainMenuBackground", "texRobotArtwork", "texLogo", Gm.GetVersion(),
            "SINGLE PLAYER", "PASS 'N PLAY", "SETTINGS", "QUIT", "guiStyleCreditsButton", "gsLangEnglish.hover", "gsLangTurkish" })
            Assert.True(Shows(s), s);
        Assert.Equal(0, Engine.ErrorCount);
    }
}
