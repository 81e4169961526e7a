/*
 * Finds the hex units joined to a source hex through chains of same-faction neighbours, keeps
 * their IDs in a reusable array, and answers queries on that set: membership, a random member, the
 * lowest-aiScore member, and troop or score totals. Init must run first to fetch the hex list and
 * size the array. StartDetectingReachableHexUnits then refills the set, and every query reflects
 * the latest fill.
 */
using UnityEngine;
using System.Collections.Generic;

public class RN_Pathfinder : MonoBehaviour {

    RN_GameManager gm;

	// Use this for initialization
	void Start () {
	
	}

    public void Init(RN_GameManager _gm)
    {
        gm = _gm;
        hexUnits = gm.GetHexUnitArray();
        // One slot per hex unit is enough because each ID is added at most once.
        reachableHexUnitIdList = new int[hexUnits.Count];
    }

    public RN_HexUnit BringRandomReachableHexUnit()
    {
        // Random.Range with ints excludes the upper bound, so the index runs from 0 to counter
        // minus 1.
        if (reachableHexUnitsCounter == 0)
            return null;
        else
            return GetHexUnit(reachableHexUnitIdList[Random.Range(0, reachableHexUnitsCounter)]);
    }

    public RN_HexUnit BringLeastValuableReachableHexUnit(bool bExcludeOneTroopHexUnits, int defaultID, bool bWithMaximumScoreLimit = false, int iMaximumScoreLimit = 0)
    {
        int i, iLeastScore = int.MaxValue, id = defaultID;
        for (i = 0; i < reachableHexUnitsCounter; i++)
        {
            RN_HexUnit hu = GetHexUnit(reachableHexUnitIdList[i]);
            // The filters are tested only for a unit that would beat the current minimum, and ties
            // keep the earlier unit. If nothing qualifies, the unit with defaultID is returned.
            if (hu.aiScore < iLeastScore)
            {
                if (bExcludeOneTroopHexUnits && !hu.HasMoreThanOneTroop())
                    continue;

                if (bWithMaximumScoreLimit && hu.aiScore >= iMaximumScoreLimit)
                    continue;

                iLeastScore = hu.aiScore;
                id = hu.id;
            }
        }

        return GetHexUnit(id);
    }

    public int TotalTroopsInReachList()
    {
        int total = 0;
        for (int i = 0; i < reachableHexUnitsCounter; i++)
        {
            total += GetHexUnit(reachableHexUnitIdList[i]).troops;
        }
        return total;
    }

    public int TotalAiScoreInReachList()
    {
        int total = 0;
        for (int i = 0; i < reachableHexUnitsCounter; i++)
        {
            total += GetHexUnit(reachableHexUnitIdList[i]).aiScore;
        }
        return total;
    }

    private bool AddToReachabilityList(int _id)
    {
        int i;
        // On a miss the loop ends with i equal to the counter, so the ID is appended there.
        for (i = 0; i < reachableHexUnitsCounter; i++)
        {
            if (reachableHexUnitIdList[i] == _id)
                return false;
        }

        reachableHexUnitIdList[i] = _id;
        reachableHexUnitsCounter++;
        return true;
    }

    private string ReachableHexUnitsListString()
    {
        string str = string.Empty;
        for (int i = 0; i < reachableHexUnitsCounter; i++)
        {
            str += reachableHexUnitIdList[i].ToString() + " ";
        }
        return str;
    }

    public void StartDetectingReachableHexUnits(int srcID)
    {
        // Resetting the counter empties the set without clearing the array, so entries past the
        // counter are stale.
        reachableHexUnitsCounter = 0;

        if (srcID == -1)
        {
            print("EXCEPTIONAL CASE AT StartDetectingReachableHexUnits " + srcID);
            return;
        }
        
        // Recorded before the recursion, which compares each neighbour's faction against it.
        srcFactionID = GetHexUnit(srcID).factionID;
        
        CalculateHexReachability(srcID);
        // Usually a duplicate, since the recursion reaches the source again through any
        // same-faction neighbour. Example: source 3 with one such neighbour 7 gives the list 7, 3,
        // and this call returns false. A source with no such neighbour is added only here.
        AddToReachabilityList(srcID);
    }

    public bool IsDstReachable(int dstID)
    {
        for (int i = 0; i < reachableHexUnitsCounter; i++)
        {
            if (reachableHexUnitIdList[i] == dstID)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Depth-first; a neighbour recurses only when newly added, which ends the walk. It neither
    /// resets the set nor sets the faction.
    /// </summary>
    public void CalculateHexReachability(int srcID)
    {
        int i;

        RN_HexUnit src = GetHexUnit(srcID);

        for (i = 0; i < 6; i++)
        {
            int adjID = src.adjacentHexUnitIDs[i];
            if (adjID == -1)
                continue;

            if (GetHexUnit(adjID).factionID != srcFactionID)
                continue;

            if (AddToReachabilityList(adjID))
                CalculateHexReachability(adjID);
        }
    }

    private RN_HexUnit GetHexUnit(int _id)
    {
        if (_id < 0 || _id > hexUnits.Count)
        {
            print("GetHexUnit " + _id + " the limit is " + hexUnits.Count);
        }

        return hexUnits[_id];
    }

    /// <summary>
    /// Only the first reachableHexUnitsCounter entries are valid, in discovery order.
    /// </summary>
    int[] reachableHexUnitIdList;
    int reachableHexUnitsCounter;

    List<RN_HexUnit> hexUnits;
    int srcFactionID;

	// Update is called once per frame
	void Update () {
	
	}
}
