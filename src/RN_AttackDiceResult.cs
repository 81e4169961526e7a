/*
 * Holds the outcome of one attack roll: the hexes, factions and dice counts on each side, the face
 * values, and the troops each side loses. RN_AttackDiceVisualization reads it through its ar
 * field.
 */
using UnityEngine;

public class RN_AttackDiceResult : MonoBehaviour{
	public int attackerHexId;
	public int defenderHexId;
	
	public int attackerDiceAmount;
	public int defenderDiceAmount;
	
	public int attackerFactionID;
	public int defenderFactionID;
	
	// dice values
	public int[] attackerDiceValues;
	public int[] defenderDiceValues;
	
	// possible outcomes
	public int attackerTroopsToLose;
	public int defenderTroopsToLose;
	
	public void Set(int _attackerHexId, int _defenderHexId, int _attackerDiceAmount, 
					int _defenderDiceAmount, int _attackerFactionID, int _defenderFactionID, 
	               	int _attackerTroopsToLose, int _defenderTroopsToLose, 
	               	int[] _attackerDiceValues, int[] _defenderDiceValues){
		               
		attackerHexId = _attackerHexId;
		defenderHexId = _defenderHexId; 
		
		attackerDiceAmount = _attackerDiceAmount;
		defenderDiceAmount = _defenderDiceAmount;
		
		attackerFactionID = _attackerFactionID;
		defenderFactionID = _defenderFactionID;
		
		attackerTroopsToLose = _attackerTroopsToLose;
		defenderTroopsToLose = _defenderTroopsToLose;
		
		// Values are copied into the arrays this component already holds, not swapped in, so each
		// must have at least as many slots as its dice amount; source entries past that amount are
		// ignored.
		for(int i=0;i<attackerDiceAmount;i++){	attackerDiceValues[i] = _attackerDiceValues[i];}
		for(int i=0;i<defenderDiceAmount;i++){	defenderDiceValues[i] = _defenderDiceValues[i];}
	}
	
	public void Init(){
		
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
