/*
 * Builds the tutorial message boxes once as components on this GameObject, maps integer IDs to
 * them, and keeps one as the current box that DrawCurrent draws on each GUI pass. RN_Init must run
 * first. It stores the HUD that every box and Disable rely on, creates and fills the boxes, then
 * opens the welcome box. Closing a box calls back into OpenMessageBox with that box's chained
 * successor, so the welcome, pause and first reinforcement boxes show in turn as each is
 * dismissed. The enabled flag gates both opening and drawing.
 */
using UnityEngine;

public class RN_MessageBoxManager : MonoBehaviour
{
	/// <summary>
	/// BringMessageBoxByID resolves these IDs to the box fields, and chains store them as targets,
	/// so renumbering one changes which box a chain opens.
	/// </summary>
	public const int	MESSAGEBOX_WELCOME		    = 0,
						MESSAGEBOX_ZOOM			    = 1,
						MESSAGEBOX_REINFORCE1	    = 2,
						MESSAGEBOX_REINFORCE2	    = 3,
						MESSAGEBOX_REINFORCE3	    = 4,
   					    MESSAGEBOX_REINFORCE0	    = 5,
						MESSAGEBOX_ADVANCE0	 	    = 6,
                        MESSAGEBOX_ATTACK0		    = 7,
						MESSAGEBOX_FORTIFY0		    = 8,
						MESSAGEBOX_ADVANCE1		    = 9,
						MESSAGEBOX_ATTACK1		    = 10,
						MESSAGEBOX_PAUSE		    = 11,
					    MESSAGEBOX_HIDE_ROBOTS	    = 12;

	
	int iIsDebug = 0; // If 0, game is in normal mode. If 1, game is in debugging mode.
	
	/// <summary>
	/// InitMessageBoxes never creates this box, so debug mode needs it assigned beforehand.
	/// </summary>
	public RN_MessageBox mbDebugTest;				// For debugging
	
	/* Tutorial message boxes */
	public RN_MessageBox mbWelcome, mbZoom;
	public RN_MessageBox mbReinforcement0, mbReinforcement1, mbReinforcement2, mbReinforcement3; // at first turn
	public RN_MessageBox mbAdvance0, mbAdvance1, mbAttack0, mbFortify0; // at first turn
	public RN_MessageBox mbAttack1;
	public RN_MessageBox mbPause;
	
	/* mbCurrent and currentID are the messagebox being currently displayed */
	/* Current messagebox is the one we call the draw function */
	public RN_MessageBox mbCurrent;
	/// <summary>
	/// Set by RN_Init and handed to every box it creates; Disable calls into it, so it is null
	/// until RN_Init runs.
	/// </summary>
	RN_HUD hud;
	/// <summary>
	/// Changes only when a box actually opens, so after a refused open it still names the earlier
	/// box.
	/// </summary>
	public int currentID;
	/// <summary>
	/// Keeps repeated RN_Init calls from recreating the boxes; InitMessageBoxes also guards on
	/// mbWelcome.
	/// </summary>
	bool bIsMessageBoxCreated = false;
	
	
	
	public bool bEnabled = true;	// Called enabled for compatibility with other objects in the HUD
	
	
	/* Disables the messagebox manager */
	public void Disable()
	{
		bEnabled = false;
		// A darkened box locks the HUD buttons on Open and cannot be clicked closed while drawing
		// is off, so they are unlocked here. The current box keeps its visible flag, so enabling
		// again shows it once more.
		hud.UnlockButtons();
	}
	
	/* Enables the messagebox manager */
	public void Enable()
	{
		bEnabled = true;
	}
	
	/* Returns whether the messagebox manager is enabled */
	public bool IsEnabled()
	{
		return bEnabled;
	}
	
	/* Sets the messagebox manager's availability to the parameter _bIsEnabled */
	public void SetEnabled(bool _bIsEnabled)
	{
		if (_bIsEnabled)
		{
			Enable();
		}
		else
		{
			Disable();
		}
	}
	
	/* Switches the availability option. */
	/* If it's enabled, it's disabled and vice versa */
	public void Switch()
	{
		if (bEnabled)
		{
			Disable();
		}
		else
		{
			Enable();
		}
	}
	
	/* Get the desired messagebox by its ID */
	private RN_MessageBox BringMessageBoxByID(int messageBoxID)
	{
		// Linear ID-to-field lookup; an ID without a case falls through to null.
		switch (messageBoxID)
		{
	        case MESSAGEBOX_WELCOME :
		        return mbWelcome;
		    case MESSAGEBOX_REINFORCE0 :
		    	return mbReinforcement0;
		    case MESSAGEBOX_REINFORCE1 :
		        return mbReinforcement1;
		    case MESSAGEBOX_REINFORCE2 :
		        return mbReinforcement2;
		    case MESSAGEBOX_REINFORCE3 :
		        return mbReinforcement3;
		    case MESSAGEBOX_ZOOM :
		        return mbZoom;
		    case MESSAGEBOX_ADVANCE0 :
		        return mbAdvance0;
		    case MESSAGEBOX_ADVANCE1 :
		        return mbAdvance1;
		    case MESSAGEBOX_ATTACK0 :
		        return mbAttack0;
		    case MESSAGEBOX_FORTIFY0 :
		        return mbFortify0;
		    case MESSAGEBOX_ATTACK1 :
		        return mbAttack1;
		    case MESSAGEBOX_PAUSE :
		        return mbPause;
		}
		
		return null;
	}
	
	
	/* Open the desired messagebox by its ID */
	public void OpenMessageBox(int messageBoxID, bool bOnlyIfItIsNew)
	{
		if (!bEnabled)
			return;
		
		// Remembered because Open can refuse: with bOnlyIfItIsNew set and the box shown before, it
		// returns false and the previous box is restored. Example: if Pause (11) is current and
		// REINFORCE0 was already seen, OpenMessageBox(5, true) leaves mbCurrent as Pause and
		// currentID at 11.
		RN_MessageBox mbPrevious = mbCurrent;
		
		mbCurrent = BringMessageBoxByID(messageBoxID);
		
		// With bOnlyIfItIsNew false, an already shown box opens again and its minimum stay timer
		// restarts.
		if (mbCurrent.Open(bOnlyIfItIsNew))
			currentID = messageBoxID; // Open() returns true when it opened the messagebox successfully
		else
			mbCurrent = mbPrevious;	// Else, assign mbCurrent to previous messageBox
	}
	
	/* Draw the current messagebox */
	public void DrawCurrent()
	{
		/* if this messagebox manager is disabled, don't draw the messagebox */
		if (!bEnabled)
			return;
		
		// Visibility is forced after drawing, so the debug box appears from the next GUI pass
		// onward and cannot stay closed.
		if (iIsDebug == 1)
		{
			mbDebugTest.Draw();
			mbDebugTest.ForceVisibility();
		}
		else
		{
			// Called on every pass even after the box closes; Draw returns at once for an
			// invisible box, so nothing shows until another box opens.
			mbCurrent.Draw();
		}
		
	}

	public void RN_Init(RN_HUD _hud)
	{
		// Stored before InitMessageBoxes because each box's RN_Init reads the HUD font, scaling
		// and textures.
		hud = _hud;
		
		if (!bIsMessageBoxCreated)
		{
			InitMessageBoxes();
			bIsMessageBoxCreated = true;
		}
		
		// Passed false, so the welcome box shows on every RN_Init even if seen before; its
		// darkened background locks the HUD buttons until it is closed.
		OpenMessageBox(MESSAGEBOX_WELCOME, false);
	}
	
	public bool CloseMessageBox(int messageBoxID)
	{
		{
			// Closes the box even when it is not the current one, which also unlocks the HUD
			// buttons and opens its chained successor.
			BringMessageBoxByID(messageBoxID).Close();
			// Compared after Close, so a chained open can change the answer: closing Pause (11)
			// opens REINFORCE0 if it is new, currentID becomes 5, and false is returned; if
			// REINFORCE0 was seen before, the open is refused, currentID stays 11, and true is
			// returned.
			return currentID == messageBoxID;
		}
	}
	
	private RN_MessageBox CreateNewMessageBox()
	{
		// Each box becomes another component on the manager's own GameObject, so all boxes are
		// destroyed along with it.
		return gameObject.AddComponent("RN_MessageBox") as RN_MessageBox;
	}
	
	private void InitMessageBoxes()
	{
		if (mbWelcome != null)
			return; // messageboxes are already initialized. return.
		
		mbWelcome = CreateNewMessageBox();
		// Rects are in 1024x768 units that each box scales through the HUD. The final true sets a
		// white base text colour, which the black rich-text tags override. This is the only box
		// created with a darkened background.
		mbWelcome.RN_Init(hud, this, new Rect(10f, 515f, 1004f, 245f), "  <color=black>           Welcome to <color=maroon><b>ROBONOMY</b></color>, a game of <b>world domination!</b>" +
			"\n\nYour mission, as the leader of your robotic faction, to defeat your enemies and claim all the World, where no human lives anymore." +
			"\n\nThe numbers on the hexagons represent the amount of troops for that hexagon.</color>\n", true, hud.texBlackAlpha, hud.texBox, 25, true);
		
		mbWelcome.SetTurkish("  <color=black>           <color=maroon><b>ROBONOMY</b></color>'e hoş geldiniz!" +
			"\n\nHalkı robotlardan oluşan ülkenizin lideri olarak göreviniz; düşmanlarınızı yok edip, artık üzerinde insanların yaşamadığı Dünya'yı ele geçirmek." +
			"\n\nAltıgenlerin üzerindeki rakamlar, o altıgende kaç robot askerin bulunduğunu gösterir.</color>\n");

		// Chains the tutorial: closing Welcome always reopens Pause, and closing Pause opens
		// REINFORCE0 only if new, then REINFORCE1 likewise. Boxes without a SetNextMessageBox call
		// keep -1 and open nothing when closed.
		mbWelcome.SetNextMessageBox(MESSAGEBOX_PAUSE, false);
		
		mbPause = CreateNewMessageBox();
		mbPause.RN_Init(hud, this, new Rect(60f, 124f, 376f, 180f), "\nYou can pause the game and open the options menu with this button.",
		                false, hud.texBlackAlpha, hud.texBalloon3, 25);
		mbPause.SetTurkish("\nBu düğmeye basarak oyunu durdurabilir ve oyun seçenekleri menüsüne girebilirsiniz.");
		mbPause.SetNextMessageBox(MESSAGEBOX_REINFORCE0, true);
		
		mbZoom = CreateNewMessageBox();
			
		mbReinforcement0 = CreateNewMessageBox();
		// Size 25 becomes hud.Y(25) points, cut by a tenth on screens of 4:3 or narrower.
		mbReinforcement0.RN_Init(hud, this, new Rect(100, 330, 540, 350), "You are given new troops at the start of every turn, waiting for getting distributed by you." +
			"\n\nThe amount of new troops depends on how much hexagons you possess and what their levels are.\n\n", false, hud.texBlackAlpha, hud.texBalloon, 25);
		
		mbReinforcement0.SetNextMessageBox(MESSAGEBOX_REINFORCE1, true);
		
		mbReinforcement0.SetTurkish("Her turn başlangıcında belirli bir sayıda robot askeriniz yaratılır, bu askerleri siz istediğiniz yere dağıtırsınız." +
			"\n\nYaratılacak askerlerin sayısı, sahip olduğunuz altıgenlerin miktarına ve altıgenlerin seviyelerine bağlıdır.\n\n");
			
		mbReinforcement1 = CreateNewMessageBox();
		mbReinforcement1.RN_Init(hud, this, new Rect(550f, 400f, 380f, 247f), "There are two phases in a turn:\n<color=maroon><b>'Reinforce'</b></color> and <color=maroon><b>'Advance'</b></color>." +
			"\n\nTouch one of your hexagons for reinforcement.", false, hud.texBlackAlpha, hud.texBalloon2, 25);
		
		mbReinforcement1.SetTurkish("Bir turn'ün iki aşaması vardır:\n<color=maroon><b>'Üretim'</b></color> ve <color=maroon><b>'İlerleme'</b></color>." +
			"\n\nDağıtım için, altıgenlerden birisine tıklayınız.");
		
		
		
		mbReinforcement2 = CreateNewMessageBox();
		mbReinforcement2.RN_Init(hud, this, new Rect(360f, 407f, 590f, 277f), "With this slider, you can set how much additional troops (those you gained from your hexagons)" +
		                         " you want to reinforce here.\n\nYou can also select another hexagon and distribute the remaining troops there.", false, hud.texBlackAlpha, hud.texBalloon, 25);
		
		mbReinforcement2.SetTurkish("Bu slider sayesinde, altıgenlerinizden kazandığınız yeni askerleri istediğiniz yere dağıtabilirsiniz." +
			"\n\nBaşka bir altıgen seçip oraya da geri kalan askerlerden dağıtabilirsiniz.");
		
		
		mbReinforcement3 = CreateNewMessageBox();
		mbReinforcement3.RN_Init(hud, this, new Rect(440, 450, 420, 250), "After you complete distributing your troops, you can press 'END PHASE' button " +
			"to pass to the next phase:  <b><color=green>ADVANCE!</color></b>\n\n", false, hud.texBlackAlpha, hud.texBalloon2, 25);
		
		mbReinforcement3.SetTurkish("Üretilmiş askerleri yerleştirmeniz bitince, 'AŞAMAYI BİTİR' tuşuna basarak sonraki aşamaya geçebilirsiniz:" +
			"  <b><color=green>İLERLEME!</color></b>\n\n");
		
		
		mbAdvance0 = CreateNewMessageBox();
		// Like the welcome box, this uses the plain box texture and a white base colour under
		// black rich text.
		mbAdvance0.RN_Init(hud, this, new Rect(150f, 240f, 684f, 490f), "<color=black>Now we are in <color=maroon>ADVANCE</color> phase. There are two actions you can conduct here:" +
			"\n\n* Transfering troops from a hexagon to another <color=maroon>(fortify)</color>. Two hexagons must be in the reach of another." +
			"\n* <color=maroon>Attacking</color> an enemy hexagon from yours. You can launch assault to an enemy hexagon only if your attacker hexagon is a neighbour of the defender hexagon." +
			"\n\nThe source (attacker/fortifier) hexagon must have more than one troop. You can attack and fortify as much as you wish.</color>", false, hud.texBlackAlpha,
			hud.texBox, 25, true);
		
		mbAdvance0.SetTurkish("<color=black>Şimdi <color=maroon>İLERLEME</color> aşamasındayız. Burada gerçekleştirilebilecek iki iş var:" +
			"\n\n* Askerleri bir altıgenden ötekine <color=maroon>takviye</color> etmek. Altıgenler birbiriyle komşu olmalı." +
			"\n* Düşman altıgene <color=maroon>taarruz</color>. Düşman altıgeni, sizin altıgeninizle komşu olmalı." +
			"\n\nKaynak altıgeninizde en az 2 tane asker bulunmalı. Bu aşamada istediğiniz kadar taarruz ve takviye edebilirsiniz.</color>");
		
		mbAttack0 = CreateNewMessageBox();
		
		mbAttack0.RN_Init(hud, this, new Rect(400f, 130f, 600f, 557f), "The attacker and defender throw dice when an attack is made. Attacker player chooses the amount of dice to be thrown." +
			"\n\nThe more dice are thrown, the more troops are endangered to lose." +
			"\n\nThe <b>ATTACK</b> button is used for a single attack. <b>RAPID ATTACK</b> is used when you want to attack there till you lack of troops or capture the area.",
			false, hud.texBlackAlpha, hud.texBalloon, 25);
		
		mbAttack0.SetTurkish("Taarruzdan önce, savaşacak oyuncular zar atarlar. Saldıran taraf kaç tane zar atılacağını belirler.\n\nNe kadar çok zar atılırsa," +
			" taarruzda kaybedilecek asker sayısı da artar." +
			"\n\n<b>TAARRUZ</b> düğmesi tek bir saldırı için kullanılır. <b>HIZLI TAARRUZ</b> ise, sizde veya karşı tarafta asker bitene kadar taarruz emri verir.");
		
		mbFortify0 = CreateNewMessageBox();
		mbFortify0.RN_Init(hud, this, new Rect(360f, 400f, 590f, 250f), "This slider is used to determine how many troops will be fortified from the source." +
			" The <b>FORTIFY</b> button... Well, very surprisingly, it executes the fortify.", false, hud.texBlackAlpha, hud.texBalloon, 25);
		
		mbFortify0.SetTurkish("Bu slider, kaynak altıgenden hedefe ne kadar asker takviye edileceğini belirtir. <b>TAKVİYE</b> düğmesi de... Şaşırtıcı, ama" +
			" takviyeyi tamamlamaya yarıyor.");

		mbAttack1 = CreateNewMessageBox();
		
		// The \n breaks and colour and bold tags render because each box's style turns rich text
		// on.
		mbAttack1.RN_Init(hud, this, new Rect(140, 50, 800f, 500f), "Attack results are based on the highest dice those attacker and defender rolls.\nThe highest rolls are" +
			" compared with each other.\n\nThe attacker's die must be greater than defender's die + 1 in order to" +
			" succeed that die.\n\n(Attacker >= Defender + 2) \n\nFor each failed dice, either attacker or defender loses 1 troop. " +
			"So, consider that it's risky to attack!", false, hud.texBlackAlpha, hud.texBalloon, 25);
		
		mbAttack1.SetTurkish("Saldıran ve savunanın en yüksek zarlarına göre saldırı sonuçları verilir." +
			"\nEn yüksek zarlar birbiriyle karşılaştırılır." +
			"\n\nSaldıranın zarının başarılı olması için, savunanınkinden 2 fazla olması gerek.\n\n(Attacker >= Defender + 2) \n\n" +
			"Her atılan zarda, saldıranın ya da savunanın bir askeri gider. Bu yüzden, saldırı yapmanın riskinin farkına varın!");
	}
	
	void Start()
	{
	}
	
	void Update()
	{
	}
}
