using UnityEngine;

/// <summary>
/// Computer opponent driven from Update: each step stores its arguments in the co_ fields, sets
/// iCommandToExecute and starts a delay, and Update runs that command once the delay ends and no
/// attack event is in progress.
/// </summary>
public class RN_AI : MonoBehaviour {
	private static int SCORE_COFACTOR_OWN_LEVEL = 10;
	private static int SCORE_COFACTOR_NEIGHBOUR_LEVEL = 2;
	private static int SCORE_COFACTOR_RANDOM = 1;
	private static int SCORE_COFACTOR_ENEMY_TROOPS = 1;
	private static float SCORE_COFACTOR_CURRENT_TROOP_FACTOR = 0.2f;
	
	public RN_GameManager gm; 
	public bool bInstant;
	
	private bool bIsHalted;
	
	private System.Collections.Generic.List<RN_HexUnit> hexUnits;
	
	private int factionID;
	private int landsAmount;

	/// <summary>
	/// Command codes dispatched by ExecuteCommand. COMMAND_END_ADVANCE has no branch there, so
	/// setting it would leave the AI waiting.
	/// </summary>
	private static int COMMAND_SET_EXTRA_TROOP = 0;
	private static int COMMAND_END_REINFORCEMENT = 1;
	private static int COMMAND_ATTACK = 2;
	private static int COMMAND_FORTIFY = 3;
	private static int COMMAND_DECIDE_ADVANCE = 4;
	private static int COMMAND_END_ADVANCE = 20;
	
	private bool bIsLocked;
	private float fWaitCounter;
	private float fWaitingTime;
		
	private int iCommandToExecute;
	
	private static float fADVANCE_MODE_DELAY = 0.7f;
	
	/// <summary>
	/// Arguments of the pending command, held between frames until ExecuteCommand passes them on.
	/// </summary>
	private bool co_bResumeAfterThis;
	private int co_hexID;
	private int co_extraTroopsAmount;
	private int co_index;
	private int co_srcID;
	private int co_dstID;
	private int co_diceAmount;
	private int co_troopsAmount;
	private int co_maxScoreIndex;
	private float co_delay;
	private RN_HexUnit co_hexTmp;
	
	private RN_MaxHexUnitScoreList maxHexUnitScoreList;
	
	// reinformcement command array
	private int[,] reinforcementDecisions;
	
	void Start(){}
	
	#region SCORING
	/// <summary>
	/// Scoring algorithm for the AI to analyze its own hexUnits.
	/// </summary>
	private int CalculateScoreOfHexUnit(RN_HexUnit h){
		// Worked number: a level 2 hex whose three neighbours are level 1 scores 2*10 + 3*1*2 = 26
		// before the adjustments below.
		int score = h.level * SCORE_COFACTOR_OWN_LEVEL;
		int i;
		RN_HexUnit tmpHex;
		
		bool bNoFactionNeighbourHex=true;
		bool bNoEnemyNeighbourHex=true;
		bool bIsThisHexAlreadyOurs=(h.factionID == factionID);
		
		int adjacentTroopsAmount=0;
		
		// Each hex has six neighbour slots and -1 marks an empty slot, so edge hexes add fewer
		// neighbour points.
		for(i=0;i<6;i++){
			if(h.adjacentHexUnitIDs[i] == -1){
				continue;
			}	
				
			tmpHex = GetHexUnit(h.adjacentHexUnitIDs[i]);
			if(tmpHex.factionID != factionID){
				bNoFactionNeighbourHex=false;
			}else{
				adjacentTroopsAmount+=tmpHex.GetTroopsAmount();
				bNoEnemyNeighbourHex=false;
			}
			
			score += tmpHex.level * SCORE_COFACTOR_NEIGHBOUR_LEVEL;
		}
		
		// An owned hex with no foreign neighbour scores 0, which later marks it as a pure
		// fortification source.
		if(bNoFactionNeighbourHex){
			if(bIsThisHexAlreadyOurs){
				return 0;
			}	
		}
		// A foreign hex that touches none of our hexes cannot be reached this turn, so its score
		// is halved.
		if(bNoEnemyNeighbourHex && !bIsThisHexAlreadyOurs){
			score/=2;	
		}
		
		// A foreign hex is tripled when our adjacent troops are more than six times its own, for
		// example 3 troops against 19 adjacent.
		if(!bIsThisHexAlreadyOurs && h.GetTroopsAmount() * 6 < adjacentTroopsAmount){
			score *= 3;	
		}
		
		// Random.Range with int arguments excludes the upper bound, so with a cofactor of 1 this
		// always adds 0.
		score += Random.Range(0,SCORE_COFACTOR_RANDOM);

		
		// Worked number: an owned hex scoring 26 with 20 troops loses (int)(0.2*20) = 4, giving
		// 22. The result is clamped to at least 1, as 0 marks a hex with no foreign neighbour.
		if(bIsThisHexAlreadyOurs){
			// decrease the score if we already have this hex
			score -= (int)(SCORE_COFACTOR_CURRENT_TROOP_FACTOR * h.GetTroopsAmount());
			score = Mathf.Max(1, score);
		}
		
		return score;
	}
	
	/// <summary>
	/// Rescores every land and rebuilds the sorted target list that the advance phase walks through
	/// by index.
	/// </summary>
	private void GiveScoresToHexUnits(){
		maxHexUnitScoreList.Reset();
		
		for(int i=0;i<landsAmount;i++){
			int score = CalculateScoreOfHexUnit(hexUnits[i]);
			
			hexUnits[i].SetAiScore(score);
			
			maxHexUnitScoreList.TryToAdd(score, i);
		}
		
		maxHexUnitScoreList.Sort();
	}
	#endregion SCORING
	
	#region REINFORCEMENT_SCORING
	
	/// <summary>
	/// Need score per owned hex is aiScore - troops + adjacent enemy troops - adjacent friendly
	/// troops. Average and max are taken over owned hexes only; max starts at 0, so it stays 0 when
	/// every need is negative.
	/// </summary>
	private void CalculateReinforceNeedScores(out int average, out int max){
		int i,j;
		RN_HexUnit tmpHex, tmpAdjacentHex;
		
		int validHexAmount=0;
		
		int sum = 0;
		max=0;
		
		int tmpFriendlyTroops;
		int tmpEnemyTroops;
		
		// calculate each hex's reinformcent need score
		for(i=0;i<landsAmount;i++){
			tmpHex=GetHexUnit(i);	
			
			if(tmpHex.factionID==factionID){
				tmpFriendlyTroops=0;
				tmpEnemyTroops=0;
				
			
				for(j=0;j<6;j++){
					if(tmpHex.adjacentHexUnitIDs[j]!=-1){
						tmpAdjacentHex=GetHexUnit(tmpHex.adjacentHexUnitIDs[j]);	
						
						if(tmpAdjacentHex.factionID==factionID){
							tmpFriendlyTroops += tmpAdjacentHex.troops;
						}else{
							tmpEnemyTroops += tmpAdjacentHex.troops;
						}
					}
				}
				
				tmpHex.aiReinforceNeedScore = tmpHex.aiScore - tmpHex.troops + tmpEnemyTroops - tmpFriendlyTroops;
				sum+=tmpHex.aiReinforceNeedScore;
				validHexAmount++;
				
				if(tmpHex.aiReinforceNeedScore>max){
					max=tmpHex.aiReinforceNeedScore;	
				}
				
				
			}
		}
		
		if(validHexAmount!=0){
			// Integer division truncates. When no hex is owned, the average is 0 so that no
			// division by zero happens.
			average=sum/validHexAmount;
		}else{
			average=0;	
		}
		
	}
	
	/// <summary>
	/// Splits the troops reachable from each owned hex in proportion to its score. This relies on
	/// aiScore being set by GiveScoresToHexUnits first.
	/// </summary>
	private void CalculateDesiredTroopsOnHexUnits(){
		int i;
		RN_HexUnit tmpHex;
		
		int totalScore;
		int troopsInReachList;
				
		// calculate desired amount of troops we should put on each hex
		for(i=0;i<landsAmount;i++){
			tmpHex=GetHexUnit(i);	
			
			if(tmpHex.factionID==factionID){
				gm.pathfinder.StartDetectingReachableHexUnits(i);
				
				totalScore=gm.pathfinder.TotalAiScoreInReachList();
				troopsInReachList=gm.pathfinder.TotalTroopsInReachList();
				
				if(totalScore == 0){
					// okay if this totalScore is 0, we are the only player here and there're no fortification opportunities
					// so this hex doens't need any desiredTroops
					tmpHex.aiDesiredTroopsAmount = 1;
					
					continue;
				}
				
				// The +1 keeps the divisor positive. Worked number: score 20, 30 reachable troops,
				// total 59 gives 20*30/60 = 10.
				tmpHex.aiDesiredTroopsAmount = tmpHex.aiScore * troopsInReachList / (totalScore + 1);
			}
		}
		
		
	}
	
	#endregion REINFORCEMENT_SCORING
	
	
	#region SCORING_HELPER_METHODS
	private RN_HexUnit GetHexUnit(int _id){ return hexUnits[_id]; }
	
	/// <summary>
	/// Instant mode still waits 0.001 s, so every command runs on a later frame and not recursively
	/// inside the current one.
	/// </summary>
	private void StartDelay(float delay){
		fWaitCounter=0f;
		fWaitingTime = bInstant ? 0.001f : delay;
		bIsLocked=true;	
	}
	
	private void EndAdvancePhase(){
		gm.EndTurnForCurrentFaction();	
	}
	
	private void StartCo_EndReinforcementPhase(float delay){
		StartDelay(delay);
		
		iCommandToExecute = COMMAND_END_REINFORCEMENT;
	}
	#endregion SCORING_HELPER_METHODS
		
	#region COMMAND_METHODS
	public void Init(RN_GameManager _gm){
		gm = _gm;
		// Sized four entries per land, with the last entry kept for the -1 terminator. The smart
		// loop can add at most one decision per pass and stops after 300 passes.
		reinforcementDecisions = new int[gm.GetLandsAmount() * 4, 2];
		// save the list
		hexUnits = gm.GetHexUnitArray();
		
		// Uses the string overload of AddComponent. Init must run before StartTurn because scoring
		// needs this list.
		maxHexUnitScoreList = gameObject.AddComponent("RN_MaxHexUnitScoreList") as RN_MaxHexUnitScoreList;
		maxHexUnitScoreList.Init();
	}
	
	/// <summary>
	/// Order matters: scores feed the desired-troop and reinforce-need calculations, which feed the
	/// reinforcement decisions.
	/// </summary>
	public void StartTurn(int _factionID){
		factionID=_factionID;
		landsAmount = gm.GetLandsAmount();
		
		print("Giving score to hex units");
		GiveScoresToHexUnits();
		print("Gave score to hex units successfully");
		
		CalculateDesiredTroopsOnHexUnits();
		
		CMD_StartReinforcementSmart();
	}
		
	private int DecideDiceAmount(RN_HexUnit srcHex){
		// The upper bound is exclusive, so the result is 1 or 2, and always 1 when the source has
		// 3 troops. With 2 troops the range is (1,1), which returns 1.
		return Random.Range(1, Mathf.Min(3, srcHex.GetTroopsAmount()-1));
	}
	
	/// <summary>
	/// A source scoring 0 has no foreign neighbour, so all but one of its troops move. Otherwise a
	/// random part moves. In both cases the destination is capped at 999.
	/// </summary>
	private int DecideFortifyTroopsAmount(RN_HexUnit srcHex, RN_HexUnit dstHex){
		if(srcHex.aiScore == 0){
			return Mathf.Min(RN_GameManager.MAX_TROOPS_PER_GRID - dstHex.GetTroopsAmount(),srcHex.GetTroopsAmount()-1);
		}
		
		return Mathf.Min(RN_GameManager.MAX_TROOPS_PER_GRID - dstHex.GetTroopsAmount(),Random.Range(1, srcHex.GetTroopsAmount()-1));
	}
	
	/// <summary>
	/// Shows the move selection and its line now, and carries out the move after the delay.
	/// </summary>
	private void StartCo_Fortify(int srcID, int dstID, int troopsAmount, int maxScoreIndex, float delay){
		gm.inputManager.DeselectDstHexUnit();
		gm.inputManager.DeselectSrcHexUnit();
		gm.inputManager.SelectSrcHexUnit(srcID, true);
		gm.inputManager.SelectDstHexUnit(dstID, false);
		gm.inputManager.UpdateLineRenderer();
		
		co_srcID=srcID;
		co_dstID=dstID;
		co_troopsAmount = troopsAmount;
		co_maxScoreIndex = maxScoreIndex;
		co_delay = delay;
		iCommandToExecute = COMMAND_FORTIFY;
		StartDelay(delay);
	}
	
	/// <summary>
	/// maxScoreIndex has already been advanced by the caller, so the next decision looks at the
	/// next target.
	/// </summary>
	private void CMD_Fortify(int srcID, int dstID, int troopsAmount, int maxScoreIndex, float delay){
		gm.CalculateFortify(srcID, dstID, troopsAmount);
		
		StartCo_DecideAdvance(delay, maxScoreIndex);
	}
	
	
	private void StartCo_Attack(int srcID, int dstID, int diceAmount, int maxScoreIndex, float delay){
		print("StartCo_Attack "+ srcID + "  " + dstID);
		
		gm.inputManager.DeselectDstHexUnit();
		gm.inputManager.DeselectSrcHexUnit();
		gm.inputManager.SelectSrcHexUnit(srcID, true);
		gm.inputManager.SelectDstHexUnit(dstID, false);
		
		co_srcID=srcID;
		co_dstID=dstID;
		co_diceAmount=diceAmount;
		co_maxScoreIndex = maxScoreIndex;
		iCommandToExecute = COMMAND_ATTACK;
		StartDelay(delay);
	}
	
	private void CMD_Attack(int srcID, int dstID, int diceAmount, int maxScoreIndex, float delay){
		print("Attack"+ srcID + "  " + dstID);
		
		gm.inputManager.SelectSrcHexUnit(srcID, true);
		gm.inputManager.SelectDstHexUnit(dstID, false);
		
		gm.RapidAttack(srcID, dstID);
			
		// attack ended
		// move next command
		StartCo_DecideAdvance(delay, maxScoreIndex);
	}
	
	private void StartCo_SetExtraTroops(int _hexID, 
										RN_HexUnit _hexTmp, 
										int _extraTroopsAmount, 
										float delay){
		co_hexID=_hexID;
		co_hexTmp=_hexTmp;
		co_extraTroopsAmount=_extraTroopsAmount;
		co_delay = delay;
		
		iCommandToExecute = COMMAND_SET_EXTRA_TROOP;
		StartDelay(delay);
	}
	
	/// <summary>
	/// Applies one decision, then chains to the next array entry until it reaches the -1
	/// terminator.
	/// </summary>
	private void CMD_SetExtraTroops(int hexID, 
									RN_HexUnit hexTmp, 
									int extraTroopsAmount, 
									float delay){
		gm.inputManager.DeselectSrcHexUnit();
		gm.inputManager.SelectSrcHexUnit(hexID, true);
		
		hexTmp.SetExtraTroops(extraTroopsAmount, true);
		
		gm.nonUsedExtraTroopsForReinf-=extraTroopsAmount;
		
		co_index++;
		int tmpHexID = reinforcementDecisions[co_index, 0];
		if(tmpHexID != -1){
			RN_HexUnit tmpHexUnit = gm.BringHexUnitByID(tmpHexID);
			int tmpTroops = reinforcementDecisions[co_index, 1];
		
			StartCo_SetExtraTroops(tmpHexID, tmpHexUnit, tmpTroops, delay);
		}else{
			// this is the last reinforcement decision
			// move to advance now
			StartCo_EndReinforcementPhase(delay);
		}
	}
	
	/// <summary>
	/// Entry 0 may already be the terminator when there is nothing to place. The phase still ends
	/// after a delay.
	/// </summary>
	private void StartCo_ExecuteReinforceDecisionArray(){
		// without sanitizing the reinforcement array !!!
		
		co_index = 0;
		
		int hexID = reinforcementDecisions[co_index, 0];
		if(hexID != -1){
			RN_HexUnit hexUnit = gm.BringHexUnitByID(hexID);
			int troops = reinforcementDecisions[co_index, 1];
			StartCo_SetExtraTroops(hexID, hexUnit, troops, 0.3f);
		}else{
			StartCo_EndReinforcementPhase(0.4f);
		}
	}
	
	
	private void CMD_EndReinforcement(){
		print("End reinforcement");
		gm.EndReinforcement();
		
		StartAdvancePhase();
	}
	
	private void CMD_AdvanceRandom(bool bIsAttack){
		// Random.Range(0,10) is 0 one time in ten, which ends the phase. Otherwise the loop only
		// returns once it finds one of our hexes with a neighbour, so at least one such hex must
		// exist.
		if(Random.Range(0,SCORE_COFACTOR_OWN_LEVEL)==0){
			print("STOP!");
			EndAdvancePhase();
			
			return;
		}
		
		RN_HexUnit srcHex, neighbourHex;
		
		while(true){
			int randomHexID;
			
			randomHexID = Random.Range(0, landsAmount);
			srcHex = GetHexUnit(randomHexID);
			if(srcHex.factionID == factionID){
				// source hex must have more than 1 troop
				
				if(!srcHex.HasMoreThanOneTroop()){
					print("" + srcHex + " has only one troop."); 
					continue;
				}
				
				for(int i=0;i<6;i++){
					int hexNeighborId = srcHex.adjacentHexUnitIDs[i];
					if(hexNeighborId == -1){ continue; }
					
					neighbourHex = GetHexUnit(hexNeighborId);
					if(neighbourHex.factionID != factionID){
						// do an attack!
						return;
					}else{
						// do a fortification
						return ;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Starts the AI advance phase.
	/// </summary>
	private void StartAdvancePhase(){
		print("Start advance");
		StartCo_DecideAdvance(fADVANCE_MODE_DELAY, 0);
	}
	
	/// <summary>
	/// Places reserve troops at random on owned hexes whose need is above the midpoint of average
	/// and max. The number of tries is capped at 300.
	/// </summary>
	private void CMD_StartReinforcementSmart(){
		int index = 0;
		int tmpHexIndex;
		RN_HexUnit tmpHexUnit;
		int tmpExtraTroop;
		
		int averageScore, maxScore;
		CalculateReinforceNeedScores(out averageScore, out maxScore);
		int tmpExtraTroopsAmount = gm.nonUsedExtraTroopsForReinf;
			
		print("I had " + gm.nonUsedExtraTroopsForReinf + " troops");
		
		int infiniteLoopChecker=0;
		int reinfToSet = tmpExtraTroopsAmount;
		while(tmpExtraTroopsAmount>0 && infiniteLoopChecker < 300){
			tmpHexIndex = Random.Range(0, landsAmount);
			tmpHexUnit = gm.BringHexUnitByID(tmpHexIndex);
			// Worked number: with average 4 and max 20, only hexes with a need above 12 qualify.
			if(tmpHexUnit.factionID == factionID && tmpHexUnit.aiReinforceNeedScore>(averageScore + maxScore)/2){
				// The exclusive upper bound means that with one troop left the range is (1,1),
				// which returns 1. A hex near 999 can receive 0, which leaves the remaining amount
				// unchanged.
				tmpExtraTroop=Random.Range(1, tmpExtraTroopsAmount);
				tmpExtraTroop = Mathf.Min(tmpExtraTroop, RN_GameManager.MAX_TROOPS_PER_GRID - tmpHexUnit.GetTroopsAmount());
				
				reinforcementDecisions[index, 0] = tmpHexIndex;
				reinforcementDecisions[index, 1] = tmpExtraTroop;
				
				tmpExtraTroopsAmount-=tmpExtraTroop;
				
				index++;
			}
			
			infiniteLoopChecker++;
		}
		
		// reinfToSet holds the starting reserve and is never reduced, so this branch only covers
		// an empty reserve.
		if(reinfToSet == 0){
			// this means we couldn't find any suitable place to put our extra troops
			// or we didn't have any troop left to put
			// so just pass this phase
			print("We don't have any reinforcement troops. Pass this phase.");
			reinforcementDecisions[0,0] = -1;
		}else if(infiniteLoopChecker >= 300){
			print("Smart reinforcement calculation failed. Let's put all our troops to our first hexagon.");
			
			// this means the scoring draws random numbers but doesn't find suitable places to put our troops
			// this happens in very rare cases
			// so put all our reinforcement troops in the first our hexagon
			
			for(index=0;index<landsAmount;index++){
				tmpHexUnit = gm.BringHexUnitByID(index);
				if(tmpHexUnit.factionID == factionID){
					// ok we have found our first hexagon
					// let's put our reinforcements to there
					reinforcementDecisions[0,0] = index;
					reinforcementDecisions[0,1] = reinfToSet;
					
					reinforcementDecisions[1,0] = -1;
					break;
				}
			}
		}else{
			print("Smart reinforcement calculation worked without violating infinite loop checker. infiniteLoopChecker : " + infiniteLoopChecker);
			
			// put an end!
			reinforcementDecisions[index,0]=-1;
		}
		
		
		
		StartCo_ExecuteReinforceDecisionArray();
	}
	
	private void CMD_StartReinforcementRandom(){
		int index = 0;
		int tmpHexIndex;
		RN_HexUnit tmpHexUnit;
		int tmpExtraTroop;
		
		int tmpExtraTroopsAmount = gm.nonUsedExtraTroopsForReinf;
		
		print("I had " + gm.nonUsedExtraTroopsForReinf + " troops");
		while(tmpExtraTroopsAmount>0){
			tmpHexIndex = Random.Range(0, landsAmount);
			tmpHexUnit = gm.BringHexUnitByID(tmpHexIndex);
			if(tmpHexUnit.factionID == factionID){
				tmpExtraTroop=Random.Range(1, tmpExtraTroopsAmount);
				
				reinforcementDecisions[index, 0] = tmpHexIndex;
				reinforcementDecisions[index, 1] = tmpExtraTroop;
				
				tmpExtraTroopsAmount-=tmpExtraTroop;
				
				print("reinforcementDecisions[i]: " + reinforcementDecisions[index, 0] + " " + reinforcementDecisions[index, 1]);
				
				index++;
			}
		}
		
		reinforcementDecisions[index,0]=-1;
		
		StartCo_ExecuteReinforceDecisionArray();
	}
	
	/// <summary>
	/// Determines whether this instance can attack the specified hexDst, and if he can see the source of attack.
	/// </summary>
	/// <returns><c>true</c> if this instance can attack the specified hexDst, and if he can see the source of attack; otherwise, <c>false</c>.</returns>
	/// <param name="hexDst">Hex dst.</param>
	/// <param name="hexSrc">Hex source.</param>
	private bool CanWeAttackHere(RN_HexUnit hexDst, out RN_HexUnit hexSrc){
		int hexSrcAddr;
		
		for(int i=0;i<6;i++){
			hexSrcAddr = hexDst.adjacentHexUnitIDs[i];
			if(hexSrcAddr == -1){
				continue;
			}
			hexSrc = GetHexUnit(hexSrcAddr);
			
			// it is our faction and it has more than one troop
			if(hexSrc.factionID == factionID && hexSrc.HasMoreThanOneTroop()){
				return true;
			}
		}
		
		hexSrc = hexDst;
		
		return false;
	}
		
	/// <summary>
	/// Every advance step, including the first, goes through the delay so that moves appear one at
	/// a time.
	/// </summary>
	private void StartCo_DecideAdvance(float delay, int maxScoreIndex){
		iCommandToExecute = COMMAND_DECIDE_ADVANCE;
		co_maxScoreIndex = maxScoreIndex;
		co_delay = delay;
		StartDelay(delay);
	}
	
	/// <summary>
	/// Decide to do advancing method. When there's nothing more we can 
	/// do in this phase, the advance phase is ended.
	/// </summary>
	private void CMD_DecideAdvance(float delay, int maxScoreIndex){
		// first check if this is the last attack we've done
		if(maxScoreIndex == maxHexUnitScoreList.GetLength()){
			// kick us out of the advance phase
			EndAdvancePhase();
			
			return;
		}
		
		/* FIND THE APPROPRIATE AND CLOSEST TARGET TO ATTACK */
		
		int hexAddr = maxHexUnitScoreList.GetHexIdByIndex(maxScoreIndex);
		if(hexAddr == -1){ 
			// kick us out of the advance phase
			EndAdvancePhase();
			
			return;
		}
		
		RN_HexUnit hexDst = GetHexUnit(hexAddr);
		RN_HexUnit hexSrc;
		
		if(hexDst.factionID == factionID){
			// do a fortification here
			gm.pathfinder.StartDetectingReachableHexUnits(hexAddr);
			
			// Looks for a low-value reachable hex to pull troops from. Getting hexDst back means
			// no source was found, so the target is skipped.
			hexSrc = gm.pathfinder.BringLeastValuableReachableHexUnit(true, hexAddr, true, hexDst.aiScore - SCORE_COFACTOR_OWN_LEVEL);
			if(hexDst == hexSrc){
				// Direct recursion without a delay. Depth is bounded by the length of the score
				// list.
				CMD_DecideAdvance(delay, ++maxScoreIndex);
				
				return;
			}
			
			print("Fortify from " + hexSrc.id + " to " + hexAddr);
			print("Their scores are :  " + hexSrc.aiScore + "  " + hexDst.aiScore);
			
			int troopsAmount = DecideFortifyTroopsAmount(hexSrc, hexDst);
			StartCo_Fortify(hexSrc.id, hexAddr, troopsAmount, ++maxScoreIndex, delay);
		}else{
			// The desired hex doesn't belong to our faction
			// okay, we have to decide now whether we can attack it
			
			if(CanWeAttackHere(hexDst, out hexSrc)){
				// We can attack here
				
				print("" + hexDst.id + " will be attacked");
				
				// decide dice amount of the attacker
				int diceAmount = DecideDiceAmount(hexSrc);

				// attack!
				StartCo_Attack(hexSrc.id, hexAddr, diceAmount, ++maxScoreIndex, delay);
			}else{
				print("We wanted to attack " + hexDst.id + ", but it can't be attacked.");
				// skip this hexagon 
				CMD_DecideAdvance(delay, ++maxScoreIndex);
			}
		}
	}
	
	#endregion COMMAND_METHODS
	
	#region PUBLIC_METHODS
	public void Halt(){
		bIsHalted=true;	
	}
	#endregion PUBLIC_METHODS
	
	void Update () {
		if(gm.bIsGamePaused || bIsHalted){
			return;	
		}
		
		if(bIsLocked){
			fWaitCounter+=Time.deltaTime;
		}
		
		// The command waits while an attack event is still playing, even after the delay has run
		// out.
		if(bIsLocked && fWaitCounter >= fWaitingTime && gm.attackEventPhase == RN_GameManager.ATTACK_EVENT_PHASE_NONE){
			bIsLocked=false;
			
			ExecuteCommand(iCommandToExecute);
		}
	}
	
	private void ExecuteCommand(int command){
		if(command == COMMAND_SET_EXTRA_TROOP){
			CMD_SetExtraTroops(co_hexID, co_hexTmp, co_extraTroopsAmount, co_delay);
		}else if(command == COMMAND_END_REINFORCEMENT){
			CMD_EndReinforcement();
		}else if(command == COMMAND_ATTACK){
			CMD_Attack(co_srcID, co_dstID, co_diceAmount, co_maxScoreIndex, co_delay);
		}else if(command == COMMAND_FORTIFY){
			CMD_Fortify(co_srcID, co_dstID, co_troopsAmount, co_maxScoreIndex, co_delay);
		}else if(command==COMMAND_DECIDE_ADVANCE){
			CMD_DecideAdvance(co_delay, co_maxScoreIndex);
		}
	}
}
