using UnityEngine;

/// <summary>
/// Turns the player's clicks on the map into hex selections: one hex in the reinforce phase, a
/// source and a target in the advance phase.
/// </summary>
public class RN_InputManager : MonoBehaviour
{
    public RN_GameManager gm;

    public int hexUnitSrcId = -1;
    public int hexUnitDstId = -1;
    public bool bIsFingerOnScreen;

    public void SelectSrcHexUnit(int id, bool bIsAttacker)
    {
        hexUnitSrcId = id;
        RN_HexUnit hex = gm.BringHexUnitByID(id);
        gm.shiningEffect.SelectSrc(id, hex);
        gm.SelectSrcRobotMesh(id);
        hex.robotMesh.SetIfAttackerOrDefender(bIsAttacker);
        UpdateLineRenderer();
    }

    public void SelectDstHexUnit(int id, bool bIsAttacker)
    {
        hexUnitDstId = id;
        RN_HexUnit hex = gm.BringHexUnitByID(id);
        gm.shiningEffect.SelectDst(id, hex);
        gm.SelectDstRobotMesh(id);
        hex.robotMesh.SetIfAttackerOrDefender(bIsAttacker);
        UpdateLineRenderer();
    }

    public void DeselectSrcHexUnit()
    {
        hexUnitSrcId = -1;
        gm.shiningEffect.DeselectSrc();
        UpdateLineRenderer();
    }

    public void DeselectDstHexUnit()
    {
        hexUnitDstId = -1;
        gm.shiningEffect.DeselectDst();
        UpdateLineRenderer();
    }

    public void ResetSelections()
    {
        DeselectDstHexUnit();
        DeselectSrcHexUnit();
    }

    public void UpdateLineRenderer()
    {
        gm.lineRenderer.UpdateLineRenderer(hexUnitSrcId, hexUnitDstId);
    }

    public bool IsAbleToReinforce()
    {
        return gm.currentPhase == RN_GameManager.PHASE_REINFORCE && hexUnitSrcId != -1;
    }

    public bool IsAbleToAttackOrFortify()
    {
        return hexUnitSrcId != -1 && hexUnitDstId != -1 && gm.BringHexUnitByID(hexUnitSrcId).HasMoreThanOneTroop();
    }

    /// <summary>
    /// Hexes are named "HexUnit id", the robots' colliders "RobotMesh id"; anything else gives -1.
    /// </summary>
    int ParseIdFromName(string _name)
    {
        if (_name.StartsWith("HexUnit "))
        {
            return int.Parse(_name.Substring("HexUnit ".Length));
        }
        return gm.BringHexUnitByID(0).robotMesh.ParseIdFromName(_name);
    }

    bool IsNeighbourOfSrc(int id)
    {
        RN_HexUnit src = gm.BringHexUnitByID(hexUnitSrcId);
        for (int i = 0; i < 6; i++)
        {
            if (src.adjacentHexUnitIDs[i] == id) return true;
        }
        return false;
    }

    void ClickOnReinforcePhase(RN_HexUnit hex, bool bIsOwn)
    {
        ResetSelections();
        if (!bIsOwn) return;

        SelectSrcHexUnit(hex.id, true);
        gm.hud.SetReinforcedHexUnit(hex);
        gm.hud.UpdateSliderForReinforcement(hex.extraTroops, hex.extraTroops + gm.nonUsedExtraTroopsForReinf, hex.GetTroopsAmount());
        gm.hud.OpenMessageBox(RN_MessageBoxManager.MESSAGEBOX_REINFORCE2, true);
    }

    /// <summary>
    /// With a source selected, an enemy neighbour becomes the attack target and an own hex the
    /// source reaches becomes the fortify target. Any other click clears the selection, and an own
    /// hex with more than one troop becomes the new source.
    /// </summary>
    void ClickOnAdvancePhase(int id, RN_HexUnit hex, bool bIsOwn)
    {
        if (hexUnitSrcId != -1 && hex != null)
        {
            if (!bIsOwn && IsNeighbourOfSrc(id))
            {
                DeselectDstHexUnit();
                SelectDstHexUnit(id, false);
                gm.SetPhase(RN_GameManager.PHASE_ATTACK);
                gm.hud.OpenMessageBox(RN_MessageBoxManager.MESSAGEBOX_ATTACK0, true);
                return;
            }

            gm.pathfinder.StartDetectingReachableHexUnits(hexUnitSrcId);
            if (bIsOwn && id != hexUnitSrcId && gm.pathfinder.IsDstReachable(id))
            {
                DeselectDstHexUnit();
                SelectDstHexUnit(id, false);
                gm.SetPhase(RN_GameManager.PHASE_FORTIFY);
                gm.hud.OpenMessageBox(RN_MessageBoxManager.MESSAGEBOX_FORTIFY0, true);
                return;
            }
        }

        ResetSelections();
        if (bIsOwn && hex.HasMoreThanOneTroop())
        {
            SelectSrcHexUnit(id, true);
        }
    }

    // The pause button and the tutorial box on screen take their own clicks; the map behind them doesn't.
    bool IsOnPauseButtonOrMessageBox(Vector3 p)
    {
        p.y = Screen.height - p.y;
        RN_MessageBoxManager mb = gm.hud.mbManager;
        Rect r = mb.mbCurrent.rectBackgroundFor1024x768;
        return gm.hud.rectPauseButton.Contains(p) || (mb.IsEnabled() && mb.mbCurrent.IsVisibleNow()
            && new Rect(gm.hud.X(r.x), gm.hud.Y(r.y), gm.hud.X(r.width), gm.hud.Y(r.height)).Contains(p));
    }

    void Update()
    {
        bIsFingerOnScreen = Input.GetMouseButton(0);

        // No game in the menus and after the end screen.
        if (!gm.hud.isGameOn || !Input.GetMouseButtonDown(0)) return;

        if (gm.hud.DoesThisPointBelongToHud(Input.mousePosition) || gm.bIsGamePaused || gm.hud.AreButtonsLocked()
            || IsOnPauseButtonOrMessageBox(Input.mousePosition) || gm.IsAiPlayingNow() || gm.attackEventPhase != RN_GameManager.ATTACK_EVENT_PHASE_NONE)
        {
            return;
        }

        int id = -1;
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
        {
            id = ParseIdFromName(hit.collider.name);
        }

        // A miss gives no hex, which counts as a click on nothing of ours.
        RN_HexUnit hex = gm.BringHexUnitByID(id);
        bool bIsOwn = hex != null && hex.factionID == gm.whoseTurn;

        if (gm.currentPhase == RN_GameManager.PHASE_REINFORCE)
        {
            ClickOnReinforcePhase(hex, bIsOwn);
        }
        else
        {
            ClickOnAdvancePhase(id, hex, bIsOwn);
        }
    }
}
