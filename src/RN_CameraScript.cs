using UnityEngine;

/// <summary>
/// The main camera. It frames the whole map, and for a battle glides close to it, waits there
/// until released and glides back.
/// </summary>
public class RN_CameraScript : MonoBehaviour
{
    public RN_GameManager gm;

    const int STATE_MAP = 0;
    const int STATE_GOING = 1;
    const int STATE_WAITING = 2;
    const int STATE_RETURNING = 3;

    // A glide always takes this long, so the camera always arrives.
    const float GLIDE_TIME = 1.0f;
    // Over the focus point (already 23-26 below the battle) at this z, pitched up to look at a
    // point tan(58°) * 15 = 24 up the map, which is the battle.
    const float FOCUS_Z = -15f;
    const float FOCUS_PITCH = -58f;
    const float FOCUS_POINT_BELOW_BATTLE = 24f;

    int state = STATE_MAP;
    bool bWait;
    float fGlideTime;

    Vector3 mapPosition;
    Vector3 startPosition;
    Vector3 targetPosition;
    Quaternion startRotation;
    Quaternion targetRotation;

    /// <summary>
    /// Frames the map of the level between the HUD's top and bottom strips, looking straight along
    /// +z. Runs before the hexes exist, so the extent comes from the grid size.
    /// </summary>
    public void Init(int level)
    {
        int cols = level == RN_GameManager.NORMAL_LEVEL ? gm.col_normalLevel : gm.col_phoneLevel;
        int rows = level == RN_GameManager.NORMAL_LEVEL ? gm.row_normalLevel : gm.row_phoneLevel;
        float s = gm.s_length;
        float w = Mathf.Sqrt(3f) * s;

        // Hex edges of the grid plus a margin of s for what stands on the hexes.
        float left = -w / 2f - s;
        float right = cols * w + s;
        float top = s + s;
        float bottom = -(rows - 1) * 1.5f * s - s - s;

        // The visible band as tangents of the view angle above and below the screen centre.
        float tan = Mathf.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2f);
        float tanTop = (1f - 2f * gm.hud.fUpperSideHeight / 768f) * tan;
        float tanBottom = (1f - 2f * gm.hud.backgroundHeightRatio) * tan;

        float d = Mathf.Max((top - bottom) / (tanTop + tanBottom), (right - left) / (2f * camera.aspect * tan));

        mapPosition = new Vector3((left + right) / 2f, (top + bottom) / 2f - (tanTop - tanBottom) / 2f * d, -d);
        transform.position = mapPosition;
        transform.rotation = Quaternion.identity;
        state = STATE_MAP;
    }

    void StartGlide(Vector3 position, Quaternion rotation, int newState)
    {
        startPosition = transform.position;
        startRotation = transform.rotation;
        targetPosition = position;
        targetRotation = rotation;
        fGlideTime = 0f;
        state = newState;
    }

    /// <summary>
    /// Glides over the point, which lies below the battle; works from wherever the camera is, even
    /// during another focus.
    /// </summary>
    public void StartFocus(Vector3 point, bool _bWait)
    {
        bWait = _bWait;
        StartGlide(new Vector3(point.x, point.y, FOCUS_Z), Quaternion.Euler(FOCUS_PITCH, 0f, 0f), STATE_GOING);
    }

    /// <summary>
    /// Hex 0 lies at the west edge and its partner at the east edge, so the focus goes just west of
    /// hex 0, where the two edges meet.
    /// </summary>
    public void StartFocusForUsaAndRussiaBattle()
    {
        Vector3 p = gm.BringHexUnitByID(RN_GameManager.USA_RUSSIA_CONNECTION_USA).transform.position;
        p.x -= Mathf.Sqrt(3f) / 2f * gm.s_length;
        p.y -= FOCUS_POINT_BELOW_BATTLE;
        StartFocus(p, true);
    }

    public bool IsInFocusWaitingMode()
    {
        return state == STATE_WAITING;
    }

    public void DontWaitAnymore()
    {
        bWait = false;
    }

    public bool IsFocusingNow()
    {
        return state != STATE_MAP;
    }

    void Update()
    {
        if (state == STATE_MAP) return;

        if (state == STATE_WAITING)
        {
            if (!bWait) StartGlide(mapPosition, Quaternion.identity, STATE_RETURNING);
            return;
        }

        fGlideTime += Time.deltaTime;
        float t = Mathf.Min(fGlideTime / GLIDE_TIME, 1f);
        transform.position = Vector3.Lerp(startPosition, targetPosition, t);
        transform.rotation = Quaternion.Lerp(startRotation, targetRotation, t);

        if (t < 1f) return;
        state = state == STATE_GOING ? STATE_WAITING : STATE_MAP;
    }
}
