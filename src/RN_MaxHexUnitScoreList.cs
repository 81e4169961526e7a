using UnityEngine;

/// <summary>
/// The AI's advance targets: the MAX_LENGTH hexes with the highest scores. Slots without an entry
/// hold hex id -1 and score 0.
/// </summary>
public class RN_MaxHexUnitScoreList : MonoBehaviour
{
    const int MAX_LENGTH = 10;

    int[] scores;
    int[] hexIds;

    public void Init()
    {
        scores = new int[MAX_LENGTH];
        hexIds = new int[MAX_LENGTH];
        Reset();
    }

    public void Reset()
    {
        for (int i = 0; i < MAX_LENGTH; i++)
        {
            scores[i] = 0;
            hexIds[i] = -1;
        }
    }

    /// <summary>
    /// A score of 0 marks an owned hex with no foreign neighbour, a pure fortification source, so
    /// it is never a target. Otherwise the hex takes the lowest slot if it beats that slot's score;
    /// empty slots score 0, so they fill first.
    /// </summary>
    public void TryToAdd(int score, int hexId)
    {
        if (score <= 0) return;

        int iMin = 0;
        for (int i = 1; i < MAX_LENGTH; i++)
        {
            if (scores[i] < scores[iMin]) iMin = i;
        }

        if (score > scores[iMin])
        {
            scores[iMin] = score;
            hexIds[iMin] = hexId;
        }
    }

    // Highest score first; empty slots go to the end.
    public void Sort()
    {
        System.Array.Sort(scores, hexIds);
        System.Array.Reverse(scores);
        System.Array.Reverse(hexIds);
    }

    public int GetLength()
    {
        return MAX_LENGTH;
    }

    public int GetHexIdByIndex(int i)
    {
        return hexIds[i];
    }
}
