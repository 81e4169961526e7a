using UnityEngine;

/// <summary>
/// Draws a line between the selected source and target hexes through the engine's LineRenderer
/// on the same object.
/// </summary>
public class RN_LineRenderer : MonoBehaviour
{
    public RN_GameManager gm;

    // Slightly in front of the hexes, which face the camera at z = -0.5.
    Vector3 offset = new Vector3(0f, 0f, -1.5f);
    LineRenderer line;

    void Start()
    {
        line = GetComponent<LineRenderer>();
        line.SetVertexCount(2);
        line.SetWidth(0.3f, 0.3f);
        line.enabled = false;
    }

    public void UpdateLineRenderer(int srcId, int dstId)
    {
        if (srcId == -1 || dstId == -1)
        {
            line.enabled = false;
            return;
        }

        line.SetPosition(0, gm.BringHexUnitByID(srcId).transform.position + offset);
        line.SetPosition(1, gm.BringHexUnitByID(dstId).transform.position + offset);
        line.enabled = true;
    }
}
