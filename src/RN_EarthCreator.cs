using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the level's hex world from its map file in Resources: rows of 'X' (land) and '.' (sea),
/// then the sea links, one pair of hex ids a line.
/// </summary>
public class RN_EarthCreator : MonoBehaviour
{
    public RN_GameManager gm;
    public RN_HexUnit hexUnitPrefab;

    string[] ReadMapLines(int level)
    {
        string strMapName = level == RN_GameManager.NORMAL_LEVEL ? "MapDetailed" : "MapSimple";
        TextAsset map = Resources.Load(strMapName) as TextAsset;
        return map.text.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// Pointy-top hexes, odd rows shifted half a hex right; row 0 is the top. Ids follow the
    /// reading order of the land cells.
    /// </summary>
    public void CreateHexagonalWorld(List<RN_HexUnit> hexUnits, int colAmount, int rowAmount, float s_length, int level)
    {
        string[] lines = ReadMapLines(level);
        int[,] cellIDs = new int[rowAmount, colAmount];
        float fWidth = Mathf.Sqrt(3f) * s_length;
        int row, col, i;

        for (row = 0; row < rowAmount; row++)
        {
            for (col = 0; col < colAmount; col++)
            {
                cellIDs[row, col] = -1;
                if (lines[row][col] != 'X') continue;

                Vector3 pos = new Vector3(col * fWidth + (row % 2 == 1 ? fWidth / 2 : 0), -row * 1.5f * s_length, 0);
                RN_HexUnit hex = Instantiate(hexUnitPrefab, pos, Quaternion.identity) as RN_HexUnit;
                hex.id = hexUnits.Count;
                hex.name = "HexUnit " + hex.id;
                hex.gm = gm;
                hex.transform.parent = transform;
                (hex.collider as BoxCollider).size = new Vector3(fWidth, 1.5f * s_length, 1);
                hex.Init();
                hex.robotMesh.Init(hex, gm, gm.muzzleParticleAttacker, gm.muzzleParticleDefender);
                cellIDs[row, col] = hex.id;
                hexUnits.Add(hex);
            }
        }

        // Odd rows sit half a hex to the right, so their neighbours above and below are one
        // column further right than an even row's.
        int[] rowSteps = { 0, 0, -1, -1, 1, 1 };
        int[] evenRowColSteps = { -1, 1, -1, 0, -1, 0 };
        int[] oddRowColSteps = { -1, 1, 0, 1, 0, 1 };
        for (row = 0; row < rowAmount; row++)
        {
            for (col = 0; col < colAmount; col++)
            {
                if (cellIDs[row, col] == -1) continue;

                RN_HexUnit hex = hexUnits[cellIDs[row, col]];
                hex.adjacentHexUnitIDs = new int[6];
                for (i = 0; i < 6; i++)
                {
                    int r = row + rowSteps[i];
                    int c = col + (row % 2 == 1 ? oddRowColSteps[i] : evenRowColSteps[i]);
                    hex.adjacentHexUnitIDs[i] = (r >= 0 && r < rowAmount && c >= 0 && c < colAmount) ? cellIDs[r, c] : -1;
                }
            }
        }

        gm.SetLandsAmount(hexUnits.Count);
    }

    public void SetSeaNeighbourhood(int level)
    {
        List<RN_HexUnit> hexUnits = gm.GetHexUnitArray();
        foreach (string line in ReadMapLines(level))
        {
            if (!char.IsDigit(line[0])) continue;

            string[] ids = line.Split(' ');
            int a = int.Parse(ids[0]);
            int b = int.Parse(ids[1]);
            AddNeighbour(hexUnits[a], b);
            AddNeighbour(hexUnits[b], a);
        }
    }

    // Puts the id in the first free (-1) slot.
    void AddNeighbour(RN_HexUnit hex, int neighbourID)
    {
        hex.adjacentHexUnitIDs[System.Array.IndexOf(hex.adjacentHexUnitIDs, -1)] = neighbourID;
    }
}
