/*
 * Drives the in-game controls: a touch joystick whose knob stays within a fixed radius, a table of
 * held WASD keys, and a ring of eight skill blocks that turns 180 degrees to swap between two
 * groups of four. Start builds the ring and records the joystick centre. Touch events then move
 * the knob and publish its angle and horizontal offset, while Update animates ring turns and, in
 * keyboard mode, tracks key presses. InitController allocates the key table, so it must run before
 * any keyboard use, and a shared enable flag gates touch handling.
 */
using UnityEngine;
using System.Collections.Generic;
public class BelviriaGameController : MonoBehaviour {

	public const int SLOT1 = 0;
	public const int SLOT2 = 1;

	public const int KEYBOARD = 0;
	public const int DEVICE = 1;
	public const int BOTH = 2;

	/// <summary>
	/// Indices into keyCode; each equals the character code of its letter, so 'W' is 87.
	/// </summary>
	public const int KEY_W = 87;
	public const int KEY_A = 65;
	public const int KEY_S = 83;
	public const int KEY_D = 68;

	/// <summary>
	/// Held state per key code, sized 333 by InitKeyboardController and null until then.
	/// </summary>
	public bool[] keyCode;
	public int controllerMode = DEVICE;
	/// <summary>
	/// Joystick centre in world space, taken from controllerSC in Start; the knob snaps back here
	/// on reset.
	/// </summary>
	private Vector3 controllerPos = Vector3.zero;
	private Vector3 dragPos = Vector3.zero;
	private int curSlot;
	private bool enable = true;
	private bool inited = false;
	private bool initSkillBlock = false;
	public UIPanel rootPanel;
	public GameObject rootController;
	public GameObject controllerUI;
	public GameObject controllerBG;
	public GameObject controllerSC;
	public GameObject controllerAttack;
	private Vector3 controllerAttackPos;

	/// <summary>
	/// Starting z rotation applied to controllerUI once the ring is built.
	/// </summary>
	private float firstSlotRotation = 75.87f;
	private float secondSlotRotation = 256f;

	private int totalSkillBlock = 8;
	private int maxShowSkill = 4;

	/// <summary>
	/// Ring layout: blocks sit every angleOffset degrees on a circle of this radius, starting from
	/// startAngle, which begins at 0.
	/// </summary>
	private float angleOffset = 40;
	private float radius = 125;
	private float startAngle;
	private float gestElapsed = 0;

	/// <summary>
	/// Length in seconds of the ring turn animated in Update.
	/// </summary>
	private float delay = 0.4f;
	private bool isRotating = false;

	public int moveFingerIndex = -999;
	public int attackFingerIndex = -999;
	public int skillFingerIndex = -999;

	public AnimationCurve skillAnimCurve;

	private Vector3 startRot;
	private Vector3 targetRot;
	private Vector3 curRot;

	private float dirAngle;
	private bool activate;
	/// <summary>
	/// Maximum knob distance from controllerPos, in world units.
	/// </summary>
	private float unitLimitMovement = 3f;
	public float radians;
	public float distanceX;
	public static BelviriaGameController instance;

	public BelviriaSkillBlock skillBlock;
	public List<BelviriaSkillBlock> skillBlocks = new List<BelviriaSkillBlock>();

	void Start ()
	{
		// Moves the "Game" pool to the scene root with layer 0 and unit scale, and only when it
		// has a parent.
		if(PoolManager.Pools["Game"].transform.parent!=null){
			PoolManager.Pools["Game"].transform.parent = null;
			PoolManager.Pools["Game"].gameObject.layer = 0;
			PoolManager.Pools["Game"].transform.localScale = Vector3.one;
		}

		InitSkillBlock();

		// The centre is taken from the knob's resting world position while it is still unset.
		if(controllerPos.x==0 && controllerPos.y==0){
			controllerPos = controllerSC.transform.position;
			dragPos = controllerPos;
		}


	}

	void Awake(){
		instance = this;
	}

	public void ReInstance(){
		instance = this;
	}

	public void ReInitItems(){
		// Expects at least totalSkillBlock entries, which InitSkillBlock adds; a null or empty
		// list is skipped.
		if(skillBlocks == null){ return; }
		if(skillBlocks.Count==0){ return; }

		for(int i = 0 ; i < totalSkillBlock; ++i){
			if(skillBlocks[i]!=null)
				skillBlocks[i].ResetItemCount();
		}
	}

	public void CheckSkillUsage(){
		if(skillBlocks == null){ return; }
		if(skillBlocks.Count==0){ return; }

		BelviriaElena player = BelviriaGamePlay.instance.elena;
		for(int i = 0; i < totalSkillBlock; ++i){
			var sblock = skillBlocks[i];
			if(sblock!=null){
				var skillData = sblock.skillData;
				var skill = sblock.skill;
				if(skillData!=null && skill!=null){
					// Items and silenced skills are left alone, so regaining mana does not lift a
					// silence. Example: a skill costing 50 with 40 current mana is disabled.
					if(skillData.type!="Item" && !sblock.Silenced){
						if(skillData.mana> player.curMana){
							sblock.DisableSkill();
						}else{
							sblock.EnableSkill();
						}
					}
				}
			}

		}
	}

	public void Silence(bool cond){

		if(skillBlocks == null){ return; }
		if(skillBlocks.Count==0){ return; }

		BelviriaElena player = BelviriaGamePlay.instance.elena;
		for(int i = 0; i < totalSkillBlock; ++i){
			var sblock = skillBlocks[i];
			if(sblock!=null){
				var skillData = sblock.skillData;
				var skill = sblock.skill;
				if(skillData!=null && skill!=null){
					// Only non-item skills are silenced or released; item blocks keep their state.
					if(skillData.type!="Item"){
						sblock.SetSilence(cond);
					}
				}
			}
			
		}
	}

	public void InitSkillBlock(){

		// The flag makes sure the ring is built only once, even if this is called again.
		if(!initSkillBlock){
			initSkillBlock = true;
			for(int i = 0; i < totalSkillBlock; ++i){

				Vector3 skillBlockPos = Vector3.zero;
				Vector3 contPos = controllerAttack.transform.localPosition;

				// After the first four blocks an extra 20 degrees is added, so angles run 0, 40,
				// 80, 120, then 180, 220, 260, 300; the second group sits opposite the first, and
				// a 180-degree turn swaps them.
				if(i==maxShowSkill){
					startAngle += 20;
				}

				float radians = startAngle * Mathf.Deg2Rad;

				skillBlockPos.x = Mathf.Cos(radians) * radius;
				skillBlockPos.y = Mathf.Sin(radians) * radius;

				
				startAngle +=angleOffset;

				// Each block is a child of controllerUI, so turning controllerUI turns the whole
				// ring.
				BelviriaSkillBlock skillB = NGUITools.AddChild(controllerUI,skillBlock.gameObject).GetComponent<BelviriaSkillBlock>();
				skillB.transform.localPosition = skillBlockPos;
				skillB.name = "SkillBlock";
				skillB.transform.localScale = Vector3.one;

				UISprite iconSprite = skillB.GetComponent<UISprite>();
				iconSprite.depth = 10;
				skillB.index = i;

				skillBlocks.Add(skillB);

			}

			InitSkillShortcut();

			// Applied after all blocks exist, so the whole ring starts at the first slot's angle.
			controllerUI.transform.rotation = Quaternion.Euler(0,0,firstSlotRotation);

			ReInitItems();
		}
		
	}

	public void Reset()
	{
	}

	public void SetSkill(string id, int index){
		skillBlocks[index].SetSkill(id);
	}

	public void InitSkillShortcut(){
		// List position is the slot index; null or "empty" entries leave the slot unset. The list
		// may not be longer than skillBlocks.
		List<string> gameSkill = BelviriaUserData.core.elena.gameSkill;
		int lens = gameSkill.Count;
		for(int i = 0; i< lens ; ++i){
			if(gameSkill[i]!=null && gameSkill[i]!="empty"){
				SetSkill(gameSkill[i],i);
			}
		}	
	}

	void Update(){

	
	
		
		if(!BelviriaGamePlay.gamePaused){

			// Eases z from startRot toward startRot plus dirAngle along skillAnimCurve over delay
			// seconds, then snaps to targetRot; a paused game holds the turn in place.
			if(isRotating){
					if(gestElapsed < delay){
					gestElapsed += Time.deltaTime; 
					curRot.z = startRot.z + (skillAnimCurve.Evaluate(gestElapsed / delay) * dirAngle);
					controllerUI.transform.eulerAngles = curRot;

					if(gestElapsed >= delay){
						controllerUI.transform.eulerAngles = targetRot;
						gestElapsed = delay;
						isRotating = false;
					}
				}
			}

			// W/S and A/D are each checked with else-if, so when both keys of a pair change in one
			// frame, only W or A is recorded that frame.
			if(controllerMode == KEYBOARD){

				if(Input.GetKeyDown(KeyCode.W)){
					keyCode[KEY_W] = true;
				}else if(Input.GetKeyDown(KeyCode.S)){
					keyCode[KEY_S] = true;
				}
			
				if(Input.GetKeyDown(KeyCode.A)){
					keyCode[KEY_A] = true;
				}else if(Input.GetKeyDown(KeyCode.D)){
					keyCode[KEY_D] = true;
				}
			
				if(Input.GetKeyUp(KeyCode.W)){
					keyCode[KEY_W] = false;
				}else if(Input.GetKeyUp(KeyCode.S)){
					keyCode[KEY_S] = false;
				}
			
				if(Input.GetKeyUp(KeyCode.A)){
					keyCode[KEY_A] = false;
				}else if(Input.GetKeyUp(KeyCode.D)){
					keyCode[KEY_D] = false;
				}

			}
			

		}
	}
	
	public void InitController(int mode)
	{
		inited = true;

		controllerMode = mode;
		// BOTH, and any unknown mode, fall to default and set up keyboard and device input
		// together.
		switch(mode){
			case KEYBOARD :
			InitKeyboardController();
			break;
			case DEVICE :
			InitDeviceController();
			break;
			default :
			InitKeyboardController();
			InitDeviceController();
			break;
		}
	}

	private void InitDeviceController(){
		rootController.SetActive(true);
	}

	public void HideController(bool hideUI=true){
		// Only device mode hides the joystick root; in the other modes it stays visible.
		if(controllerMode==DEVICE){
			rootController.SetActive(false);
		}
		Disable();
	}

	public void ShowController(){
		if(controllerMode==DEVICE){
			rootController.SetActive(true);
		}
		Enable();
	}

	public void RotateSkill(float dir)
	{
		// Calls are ignored while a turn is running, so turns never stack.
		if(isRotating){
			return;
		}

		startRot = controllerUI.transform.eulerAngles; 
		targetRot = startRot;

		

		// A dir of 1 gives +180 degrees and -1 gives -180; either one swaps the visible group.
		dirAngle = (180*dir);
		targetRot.z +=dirAngle;

		isRotating = true;

		// Resetting gestElapsed to 0 while isRotating is set starts the animation in Update.
		if(curSlot == SLOT1){
			curSlot = SLOT2;
			gestElapsed = 0;
		}else{
			curSlot = SLOT1;
			gestElapsed = 0;
		}
	}

	public void ExecuteSkill(){

		if(isRotating){
			return;
		}


	}

	//Event Handler

	public void OnTouchBegan(FingerDownEvent evt){

		if(!enable){
			return;
		}


		if(evt.Selection != null){

			// Only a touch that starts on the joystick or its background begins a drag, and not
			// while the menu controller is showing.
			if(evt.Selection.name=="controllerSCBG" || evt.Selection.name=="controllerSC"){


				if(BelviriaMenuController.core.controllerShowing){
					return;
				}

				activate = true;

				// The screen point is converted at depth 1 and flattened to z=0 so it can be
				// compared with controllerPos.
				Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(evt.Position.x,evt.Position.y,1));
				p.z = 0f;

				float offsetX = (p.x - controllerPos.x);
				float offsetY = (p.y - controllerPos.y);
				float r = Mathf.Round(Mathf.Sqrt(offsetX * offsetX + offsetY * offsetY));

				
				this.distanceX = offsetX;
				radians = Mathf.Atan2(offsetY,offsetX);

			
				// On touch-down the knob jumps straight to the rim in the direction of the touch,
				// whatever the distance.
				p.x = controllerPos.x + Mathf.Cos(radians) * unitLimitMovement;
				p.y = controllerPos.y + Mathf.Sin(radians) * unitLimitMovement;

				controllerSC.transform.position = p;

			}
		}
	}

	public void OnTouchMove(FingerMotionEvent evt){
	
		if(!enable || !activate){
			return;
		}

		Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(evt.Position.x,evt.Position.y,1));
		p.z = 0f;

		float offsetX = (p.x - controllerPos.x);
		float offsetY = (p.y - controllerPos.y);
		float r = Mathf.Round(Mathf.Sqrt(offsetX * offsetX + offsetY * offsetY));

		this.distanceX = offsetX;
		radians = Mathf.Atan2(offsetY,offsetX);

		// Within the rounded radius the knob follows the finger; beyond it the knob rests on the
		// rim. Example: centre (0,0) and finger (6,8) give r=10 and radians≈0.927, so the knob
		// goes to (1.8, 2.4).
		if(r <= unitLimitMovement){
			dragPos.x = p.x;
			dragPos.y = p.y;
		}else{

			dragPos.x = controllerPos.x + Mathf.Cos(radians) * unitLimitMovement;
			dragPos.y = controllerPos.y + Mathf.Sin(radians) * unitLimitMovement;
		
		}
	
		controllerSC.transform.position = dragPos;

	}

	/// <summary>
	/// Any finger release ends the drag, whichever finger began it.
	/// </summary>
	public void OnTouchEnded(FingerUpEvent evt){
		ResetController();
	}

	public void ResetController(){
		// Acts only during a drag: it zeroes the published angle and offset and returns the knob
		// to the centre.
		if(activate){
			activate = false;
			radians = 0.0f;
			ResetPosition();
			distanceX = 0;
		}
		
	}

	//Util

	public void Disable(){

		// Keyboard mode clears every held key, which needs keyCode to be allocated; the other
		// modes snap the knob back to the centre.
		if(controllerMode==KEYBOARD){
			for(int i = 0, len = keyCode.Length ; i < len; ++i){
				keyCode[i] = false;
			}
		}else{
			ResetPosition();
		}

		enable = false;
		activate = false;
	}

	public void Enable(){
		enable = true;
	}


	public bool IsEnable(){
		return enable;
	}

	public bool IsActive(){
		// Keyboard mode reports active while any WASD key is held; the other modes report the
		// touch drag.
		if(controllerMode == KEYBOARD){
			return (keyCode[KEY_W] || keyCode[KEY_A] || keyCode[KEY_S] || keyCode[KEY_D]);
		}else{
			return activate;
		}
	}

	private void ResetPosition()
	{
		controllerSC.transform.position = controllerPos;
	}



	//PRIVATE

	private void InitKeyboardController(){
		keyCode = new bool[333];

		for(int i = 0, len = keyCode.Length ; i < len; ++i){
			keyCode[i] = false;
		}

		
	}

	/// <summary>
	/// These setters ignore input while disabled, and data must be below 333.
	/// </summary>
	private void OnKeyUp(int data){
		if(!enable){
			return ;
		}
		keyCode[data] = false;
	}

	private void OnKeyDown(int data){

		if(!enable){
			return ;
		}
		keyCode[data] = true;
	}
	
}
