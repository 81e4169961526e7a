/*
 * Animates the battle dice panel: two stacked strips at the bottom of the screen, attacker on top
 * and defender below, that slide up, flash random faces, show the real roll from ar, then slide
 * back down. Enable resets the timing state, Update advances it each frame, and Draw must be
 * called from GUI code each frame to render the current offset and faces. Once the real values
 * appear a message box opens, and the panel waits for it to close before Disable starts the slide
 * out.
 */
using UnityEngine;

public class RN_AttackDiceVisualization : MonoBehaviour {
	public Texture2D texBackground;
	
	public Texture2D[] texNormalDice;
	public Texture2D[] texHighlightDice;
	
	public Texture2D texPlus;
	public Texture2D texPlusHighlight;

	public Texture2D texAttackerBackground;
	public Texture2D texDefenderBackground;
	
	public Texture2D texOneConst;
	public Texture2D texOneConstHighlight;
	
	public Texture2D texDarkerBackground;
	
	public Texture2D texScrews;

	/// <summary>
	/// Lerp factors applied once per frame: opening covers 10% of the remaining distance each
	/// frame, closing 20%.
	/// </summary>
	private float fClosingSpeed = 0.2f;
	private float fOpeningSpeed = 0.1f;
	private float fRandomizationTime = 1.5f;
	
	/// <summary>
	/// Seconds the real results stay up after the random phase ends, so Disable can come no earlier
	/// than 3 seconds after Enable.
	/// </summary>
	private float fTimeToShowResults = 1.5f;
	
	private RN_HUD hud;
	public bool bIsEnabled;
	
	private static bool ATTACKER = true;
	private static bool DEFENDER = false;
	
	private float fStartY;
	
	private float fSteelBackgroundHeight;
	/// <summary>
	/// Vertical offset of the panel from its resting place; Enable starts it hud.Y(180) below and
	/// moves it toward 0.
	/// </summary>
	private float fTargetStartY, fCurrentStartY, fInitialStartY;
	
	public RN_AttackDiceResult ar;
	
	private float fCounter;
	private bool bClosingMode;
	
	private bool bShowRandomValues=true;
	
	private Color colorAttacker;
	private Color colorDefender;
	
	private bool bIsMessageBoxShown;
	
	void Start () {
		colorAttacker = new Color(0,0,0,0);
		colorDefender = new Color(0,0,0,0);
	}
	
	private void ShowMessageBox(){
		bIsMessageBoxShown = true;
		
		hud.OpenMessageBox(RN_MessageBoxManager.MESSAGEBOX_ATTACK1, true);
	}
	
	/// <summary>
	/// Resets every per-battle flag and the counter, so a new attack starts with random faces and a
	/// fresh message box. Both colours are forced to 0.9 alpha for the strip tint.
	/// </summary>
	public void Enable(Color _colorAttacker, Color _colorDefender){ 
		
		bIsEnabled = true; 
		bClosingMode=false;
		fCounter=0f;
		
		bShowRandomValues = true;
		bIsMessageBoxShown = false;
		
		fTargetStartY = 0f;
		fCurrentStartY = hud.Y(180);
		fInitialStartY = fCurrentStartY;
		
		colorAttacker = _colorAttacker;
		colorDefender = _colorDefender;
				
		colorAttacker.a = 0.9f;
		colorDefender.a = 0.9f;
	}
	
	/// <summary>
	/// Only starts the slide out; bIsEnabled stays true until Update sees the panel back near its
	/// start offset.
	/// </summary>
	public void Disable(){
		bClosingMode = true;
		
		hud.DisableAttackDiceMode();
	}
	
	public void Init(RN_HUD _hud, float _fStartY ){	
		fStartY = _fStartY; 
		
		hud=_hud;
	}
	
	/// <summary>
	/// Texture indices are face value minus one, so values must lie in 1..6. Dice are paired by
	/// index; a die with no opposite stays normal. bDidDefenderWin only matters for defender calls,
	/// where Draw uses it to pick the plus and constant textures.
	/// </summary>
	private Texture2D DecideDiceTexture(int i, bool bIsAttacker, out bool bDidDefenderWin){
		// if we should show random values
		if(bShowRandomValues){
			bDidDefenderWin = false; // this parameter doesn't mean anything for randomly generated values
			return texNormalDice[Random.Range(0, 6)];	
		}
		
		// check for the victory condition
		int tmpDiceFinalValue;
		bool bRed=false;
		
		if(bIsAttacker){
			bDidDefenderWin=true;
			tmpDiceFinalValue  = ar.attackerDiceValues[i] - 1;
			
			if(i < ar.defenderDiceAmount){
				// The defender's die counts one higher, so the attacker wins only by beating that:
				// attacker 6 against defender 4 gives 5 < 6, attacker highlighted; attacker 5
				// against defender 4 gives a tie at 5, which goes to the defender.
				if(ar.defenderDiceValues[i] + 1 < ar.attackerDiceValues[i]){
					bDidDefenderWin=false;
					bRed=true;
				}
			}
			
			return !bRed ? texNormalDice[tmpDiceFinalValue] : texHighlightDice[tmpDiceFinalValue];
		}else{
			bDidDefenderWin=false;
			tmpDiceFinalValue = ar.defenderDiceValues[i]-1;
			
			if(i< ar.attackerDiceAmount){
				// Exact complement of the attacker test, so in each pair exactly one side is
				// highlighted.
				if(ar.defenderDiceValues[i] + 1 >= ar.attackerDiceValues[i]){
					bRed=true;
					bDidDefenderWin=true;
					
				}
			}
			
			return !bRed ? texNormalDice[tmpDiceFinalValue] : texHighlightDice[tmpDiceFinalValue];
		}
		
		
	}
	
	
	public void Draw(){
		fSteelBackgroundHeight = hud.Y(90);
		// The two strips together take 2 × hud.Y(90) of height at the screen bottom;
		// fCurrentStartY pushes them down while sliding.
		float tmpScreenStart = Screen.height - fSteelBackgroundHeight*2;
		float tmpPanelTopPos;
	
		Rect tmpBackgroundRect = new Rect(0, tmpScreenStart + fCurrentStartY, Screen.width, fSteelBackgroundHeight);
		tmpPanelTopPos = tmpBackgroundRect.y;
		
		GUI.color = colorAttacker;
		GUI.DrawTexture(tmpBackgroundRect,texBackground, ScaleMode.ScaleAndCrop);
		
		GUI.color = Color.white;
		Rect tmpOverlayRect = tmpBackgroundRect;
			tmpOverlayRect.width = hud.X(1024, true);
			GUI.DrawTexture(tmpOverlayRect, texAttackerBackground);
		
		tmpBackgroundRect.y += fSteelBackgroundHeight;
		tmpOverlayRect.y += fSteelBackgroundHeight;
		
		GUI.color = colorDefender;
		GUI.DrawTexture(tmpBackgroundRect,texBackground, ScaleMode.ScaleAndCrop);
		
		GUI.color = Color.white;
		GUI.DrawTexture(tmpOverlayRect, texDefenderBackground);
		
		
		Rect tmpScrewRect = new Rect(0 , 0, 0, 0);
			tmpScrewRect.y = tmpScreenStart + fCurrentStartY;
			tmpScrewRect.height = fSteelBackgroundHeight*2f;
			tmpScrewRect.width = tmpScrewRect.height/4f;
			
		GUI.color = Color.white;
		GUI.DrawTexture(tmpScrewRect, texScrews);
		
		tmpScrewRect.x = Screen.width - tmpScrewRect.width;
		GUI.DrawTexture(tmpScrewRect, texScrews);
		
		float diceSize = 80;
		
		Rect tmpDice;
		
		float mapAreaWidth = hud.X(200, false);
		// The area right of the map is split into three slots, each narrowed by hud.X(10, true);
		// the middle slot gets the darker backdrop.
		float fInnerSlotWidth = (Screen.width - mapAreaWidth) / 3 - hud.X(10, true);
		
		
		Rect tmpDarkerBackground = new Rect(mapAreaWidth + fInnerSlotWidth, tmpPanelTopPos, fInnerSlotWidth, fSteelBackgroundHeight*2);
		GUI.DrawTexture(tmpDarkerBackground, texDarkerBackground);
		
		// draw the left dice (attacker's dice)
		tmpDice = new Rect(0,tmpScreenStart + hud.Y(5) + fCurrentStartY,hud.X(diceSize, true), hud.Y(diceSize));
		
		Texture2D tmpDiceTexture;
		bool bDidDefenderWin=false;
		
		for(int i=0;i<ar.attackerDiceAmount;i++){
			// Centres attacker die i in slot i: with a 300-wide slot and 80-wide die, die 0 starts
			// at mapAreaWidth + 150 − 40.
			float xUnrated = fInnerSlotWidth * (i + 0.5f);
			tmpDice.x =  mapAreaWidth + xUnrated - tmpDice.width/2;
			
			tmpDiceTexture = DecideDiceTexture(i, ATTACKER, out bDidDefenderWin);
			GUI.DrawTexture(tmpDice, tmpDiceTexture);
		}
		
		// defender dices
		tmpDice = new Rect(0,tmpDice.y + fSteelBackgroundHeight,hud.X(diceSize, true), hud.Y(diceSize));
		
		for(int i=0;i<ar.defenderDiceAmount;i++){
			float xUnrated = fInnerSlotWidth * i;
			// Places the die at the slot's left inset and the constant image at its right inset,
			// with the plus centred between; with a 300 slot, 80 die and hud.X(10, true) of 10,
			// the inset is (300 − 200)/2 − 10 = 40.
			float innerDistance = (fInnerSlotWidth - tmpDice.width*2.5f)/2 - hud.X(10, true);
			
						
			tmpDice.x = mapAreaWidth + + xUnrated + innerDistance;
				
			tmpDiceTexture = DecideDiceTexture(i, DEFENDER, out bDidDefenderWin);
			GUI.DrawTexture(tmpDice, tmpDiceTexture);
			
			
			Rect tmpPlus = tmpDice;
			tmpPlus.width = hud.X(diceSize * 0.5f, true);
			tmpPlus.height = tmpPlus.width;
			tmpPlus.y +=hud.Y(20);
			
			tmpPlus.x = mapAreaWidth + xUnrated + (fInnerSlotWidth - tmpPlus.width)/2;
			
			GUI.DrawTexture(tmpPlus, !bDidDefenderWin ? texPlus : texPlusHighlight);
			
			
			tmpDice.x = mapAreaWidth + + xUnrated + fInnerSlotWidth - innerDistance - tmpDice.width;

			GUI.DrawTexture(tmpDice, !bDidDefenderWin ? texOneConst : texOneConstHighlight);
			
		}
	}
	
	private void Update(){
		if(bIsEnabled){
			if(bClosingMode){
				// Lerp never reaches the target exactly, so closing ends once the offset is within
				// 2 units of the start.
				fCurrentStartY=Mathf.Lerp(fCurrentStartY, fInitialStartY, fClosingSpeed);	
				
				if(fCurrentStartY >= fInitialStartY - 2){
					bIsEnabled = false;	
				}
				
				return;
			}			
			
			fCurrentStartY=Mathf.Lerp(fCurrentStartY, fTargetStartY, fOpeningSpeed);
			
			fCounter+=Time.deltaTime;
			
			if(fCounter>=fRandomizationTime){
				// The message box opens once per battle; Enable resets bIsMessageBoxShown.
				if(!bIsMessageBoxShown){
					ShowMessageBox();
				}
				
				bShowRandomValues=false;
			}
			
			// Holds the panel open while the attack message box is still visible, so closing waits
			// for the player.
			if(fCounter>=fTimeToShowResults + fRandomizationTime){
				if(hud.mbManager.mbAttack1.IsVisibleNow()){
					return;
				}
				
				Disable();
			}
		}
	}
}
