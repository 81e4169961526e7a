using UnityEngine;

/// <summary>
/// The victory or defeat screen, tinted in the colour of the faction that holds hex 0, with a
/// button back to the main menu.
/// </summary>
public class RN_GameEndManager : RN_UiBase
{
    public Texture texBackground;
    public GUIStyle gsMainMenu;

    RN_GameManager gm;
    Color color;
    bool bIsVictory;

    RN_Dizgi dzgVictory, dzgDefeat, dzgMainMenu;

    public void Init(RN_GameManager _gm)
    {
        gm = _gm;
        dzgVictory.Set("VICTORY!", "ZAFER!");
        dzgDefeat.Set("DEFEAT!", "YENİLGİ!");
        dzgMainMenu.Set("MAIN MENU", "ANA MENÜ");
    }

    public void Enable(int colorID, bool _bIsVictory)
    {
        bIsVictory = _bIsVictory;

        // The palette is private to the game manager; the factions carry its colours.
        for (int i = 0; i < gm.factionsAmount; i++)
        {
            if (gm.GetFaction(i).iColorID == colorID) color = gm.GetFaction(i).normalColor;
        }

        gm.soundManager.PlaySound(bIsVictory ? RN_SoundManager.VICTORY : RN_SoundManager.DEFEAT);
    }

    public void Draw()
    {
        GUI.color = color;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texBackground);
        GUI.color = Color.white;

        GUIStyle gsBig = new GUIStyle();
        gsBig.alignment = TextAnchor.MiddleCenter;
        gsBig.fontStyle = FontStyle.Bold;
        gsBig.font = gm.hud.font;
        gsBig.fontSize = (int)Y(120f);
        gsBig.normal.textColor = Color.white;
        GUI.Label(new Rect(0, Y(200f), Screen.width, Y(160f)), (bIsVictory ? dzgVictory : dzgDefeat).s, gsBig);

        float width = X(300f, true);
        gsMainMenu.fontSize = (int)Y(40f);
        if (Button(gsMainMenu, new Rect((Screen.width - width) / 2f, Y(520f), width, Y(90f)), dzgMainMenu))
        {
            gm.RestartGame();
        }
    }
}
