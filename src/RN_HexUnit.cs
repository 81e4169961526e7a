using UnityEngine;

/// <summary>
/// One land hexagon: its owner, level and troops, shown through the number planes, the stars plane,
/// the colour texture and the robot.
/// </summary>
public class RN_HexUnit : MonoBehaviour
{
    // Three digits and a sign.
    const int NUMBER_DIGITS = 4;
    const float DIGIT_SPACING = 0.6f;

    public RN_TextTextureManager textTextureManager;
    public RN_NumberPlane numberPlanePrefab;
    public RN_StarsTexturePlane starsTexturePlane;
    public RN_FlyingInfoText flyingInfoText;
    public RN_RobotMesh robotMesh;
    public Texture[] texColorful;
    public RN_GameManager gm;

    public int id;
    public int emptyFactionID = -1;
    public int factionID = -1;
    public int level = 1;
    public int troops;
    // Troops placed in this turn's reinforcement and not yet added to troops.
    public int extraTroops;
    // Six slots, -1 is empty.
    public int[] adjacentHexUnitIDs;

    public int aiScore;
    public int aiReinforceNeedScore;
    public int aiDesiredTroopsAmount;

    /// <summary>
    /// RN_EarthCreator calls this once the hex is placed, before anything shows a number on it.
    /// </summary>
    public void Init()
    {
        textTextureManager.Init(numberPlanePrefab, NUMBER_DIGITS, DIGIT_SPACING);
        textTextureManager.Hide();
        flyingInfoText.Init();
        SetLevel(level);
    }

    public int GetTroopsAmount()
    {
        return troops;
    }

    public bool HasMoreThanOneTroop()
    {
        return troops > 1;
    }

    public void SetTroopsAmount(int amount, bool bIsRelative)
    {
        troops = bIsRelative ? troops + amount : amount;
        UpdateNumber();
        robotMesh.UpdateMeshAccessory();
    }

    /// <summary>
    /// The HUD slider sets the amount; the AI adds to it, since it may reinforce a hex twice.
    /// </summary>
    public void SetExtraTroops(int amount, bool bIsRelative = false)
    {
        extraTroops = bIsRelative ? extraTroops + amount : amount;
        UpdateNumber();
    }

    // While extra troops wait on the hex, its number shows them as "+n".
    void UpdateNumber()
    {
        if (extraTroops > 0)
            textTextureManager.SetTextFromNumber(extraTroops, true);
        else
            textTextureManager.SetTextFromNumber(troops, false);
    }

    /// <summary>
    /// Succeeds when the troops are gone: the attacker takes the hex and its colours.
    /// </summary>
    public bool CaptureAttempt(int attackerFactionID)
    {
        if (troops > 0) return false;

        factionID = attackerFactionID;
        RN_Faction faction = gm.GetFaction(factionID);
        SetColorfulTexture(faction.iColorID);
        robotMesh.SetColor(faction.normalColor);
        return true;
    }

    public void SetLevel(int _level)
    {
        level = _level;
        starsTexturePlane.SetTextureByLevel(level);
    }

    public void SetColorfulTexture(int colorID)
    {
        renderer.material.SetTexture("_MainTex", texColorful[colorID]);
    }

    public void SetBrightness(float f)
    {
        Color c = RN_Common.ColorFromBrightness(f);
        c.a = renderer.material.color.a;
        renderer.material.color = c;
    }

    public void SetAiScore(int score)
    {
        aiScore = score;
    }

    public void HighlightBorders() { SetAlpha(RN_GameManager.hilightedFactionColorAlpha); }

    public void DeHighlightBorders() { SetAlpha(RN_GameManager.normalFactionColorAlpha); }

    void SetAlpha(float a)
    {
        Color c = renderer.material.color;
        c.a = a;
        renderer.material.color = c;
    }
}
