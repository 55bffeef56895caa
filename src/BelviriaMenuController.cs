/*
 * Runs the pause/menu panel, which shows one page at a time from allMenu with a matching icon from
 * allIcon, both indexed by the PROFILE..BACKTOMENU constants. Show calls Activate, which opens the
 * first page, takes over finger gestures for panelCamera and shows the background. Show then lays
 * out the icons for one of three modes: main menu, active gameplay, or neither. While open, Update
 * keeps the gold label in step with the user's gold. The finger handlers pass moves to
 * gameController and turn swipes or taps on skill blocks into rotation or skill insertion. OnClose
 * gives the gestures back and resumes the world map or gameplay.
 */
using UnityEngine;

public class BelviriaMenuController : MonoBehaviour
{
		/// <summary>
		/// Page indexes into both allMenu and allIcon, so both arrays must be laid out in this
		/// order.
		/// </summary>
		public const int PROFILE = 0;
		public const int EQUIPMENT = 1;
		public const int SKILL = 2;
		public const int OPTION = 3;
		public const int ACHIEVEMENT = 4;
		public const int SHOP = 5;
		public const int BACKTOMENU = 6;

		public Camera panelCamera;
		public GameObject panelBGRoot;

		public AnimationCurve inGameItemAnimationCurve;
		public BelviriaGameController gameController;

		public UISprite goldIcon;
		public UILabel goldLabel;
		public UILabel chapterLabel;

		public BelviriaMenu[] allMenu;
		public BelviriaInGameIcon[] allIcon;

		/// <summary>
		/// Index of the shown page; -1 until SetActiveMenu first runs.
		/// </summary>
		public int currentIndex = -1;//default status

		/// <summary>
		/// Seconds that Update counts while disableChange is set, before it re-enables the icons.
		/// </summary>
		private float disableDelay = 1f;

		private BelviriaMenu currentActiveMenu;
		private BelviriaInGameIcon currentActiveIcon;

		private bool disableChange;
		private float disableElapsed;

		/// <summary>
		/// Set in Awake so that other scripts can reach this controller.
		/// </summary>
		public static BelviriaMenuController core;

		void Awake ()
		{
				core = this;
		}

		void Start ()
		{

		}

		private bool	isActive;
		private bool animateAlpha;

		public UISprite backButton;

		public GameObject goldAddBtn;
		public GameObject freeGoldCont;

		/// <summary>
		/// Guarded by isActive, so a repeated call while open does nothing and does not overwrite
		/// the saved gesture target.
		/// </summary>
		public void Activate ()
		{
				if (!isActive) {
						isActive = true;
						if (!gameObject.activeSelf) {
								gameObject.NGUISetActive (true);
						}
						
						// In the main menu only the options page makes sense and gold is hidden;
						// elsewhere the menu opens on the profile page with gold shown.
						if (!BelviriaMainMenu.IsInMainMenu) {
								SetActiveMenu (BelviriaMenuController.PROFILE);
								
								goldLabel.gameObject.NGUISetActive (true);
								goldIcon.gameObject.NGUISetActive (true);
						} else {
								SetActiveMenu (BelviriaMenuController.OPTION);
								
								goldLabel.gameObject.NGUISetActive (false);
								goldIcon.gameObject.NGUISetActive (false);
						}
		
						InitGesture ();
			
						panelBGRoot.NGUISetActive (true);
			
						// Runs after the panel is visible, on every opening.
						freeGold.CheckFreeGold ();
				}
		}
		
		/// <summary>
		/// Calls each page's Init once; pages that guard with an inited flag ignore later calls.
		/// </summary>
		public void InitAllMenu ()
		{
				int max = allMenu.Length;
		
				for (int i = 0; i < max; i++) {
						allMenu [i].Init ();
				}
		}

		/// <summary>
		/// Sets isActive so that the later OnClose restores the gestures saved by InitGesture.
		/// </summary>
		public void ShowHowToPlay()
		{
				InitGesture(BelviriaHowToController.core.gameObject);
				isActive = true;
				BelviriaHowToController.core.Show();
		}
	
		/// <summary>
		/// Local x positions for the option and achievement icons. They shift left in gameplay
		/// because the equipment, skill and shop icons are hidden there.
		/// </summary>
		private float optionNotInGameplayXPos = 370f;
		private float optionInGamePlayXPos = -30f;
	
		private float acvNotInGamePlayXPos = 235f;
		private float acvInGamePlayXPos = -165f;

		/// <summary>
		/// Activate must run first so that the page and gestures are set before the icons are laid
		/// out.
		/// </summary>
		public void Show ()
		{
				Activate ();
		
				BelviriaServiceAnalytic.core.Log ("Open_Menu");
			
				if (!BelviriaMainMenu.IsInMainMenu) {
						int max = allIcon.Length;
						for (int i = 0; i < max; i++) {
								allIcon [i].gameObject.NGUISetActive (true);
						}
						
						Vector3 opt = allIcon [BelviriaMenuController.OPTION].transform.localPosition;
						Vector3 acv = allIcon [BelviriaMenuController.ACHIEVEMENT].transform.localPosition;
			
						// During gameplay, gold purchase and the equipment, skill and shop pages
						// are hidden and the back-to-menu icon is shown; outside gameplay it is
						// the reverse.
						if (BelviriaGameData.IsInGamePlay) {
								opt.x = optionInGamePlayXPos; 
								acv.x = acvInGamePlayXPos;
				
								if (goldAddBtn.activeSelf)
										goldAddBtn.NGUISetActive (false);
					
								if (freeGoldCont.activeSelf)
										freeGoldCont.SetActive (false);
					
								if (allIcon [BelviriaMenuController.EQUIPMENT].gameObject.activeSelf) {
										allIcon [BelviriaMenuController.EQUIPMENT].gameObject.NGUISetActive (false);
								}
				
								if (allIcon [BelviriaMenuController.SKILL].gameObject.activeSelf) {
										allIcon [BelviriaMenuController.SKILL].gameObject.NGUISetActive (false);
								}
				
								if (allIcon [BelviriaMenuController.SHOP].gameObject.activeSelf) {
										allIcon [BelviriaMenuController.SHOP].gameObject.NGUISetActive (false);
								}
				
								if (!allIcon [BelviriaMenuController.BACKTOMENU].gameObject.activeSelf) {
										allIcon [BelviriaMenuController.BACKTOMENU].gameObject.NGUISetActive (true);
								}
						} else {
								opt.x = optionNotInGameplayXPos; 
								acv.x = acvNotInGamePlayXPos;

								// The add-gold button appears only when in-app purchase is
								// enabled.
								if (BelviriaGameData.InAppPurchase)
										goldAddBtn.NGUISetActive (true);
								else
										goldAddBtn.NGUISetActive (false);
								
								freeGoldCont.SetActive (true);
								
								if (!allIcon [BelviriaMenuController.EQUIPMENT].gameObject.activeSelf) {
										allIcon [BelviriaMenuController.EQUIPMENT].gameObject.NGUISetActive (true);
								}
				
								if (!allIcon [BelviriaMenuController.SKILL].gameObject.activeSelf) {
										allIcon [BelviriaMenuController.SKILL].gameObject.NGUISetActive (true);
								}
				
								if (!allIcon [BelviriaMenuController.SHOP].gameObject.activeSelf) {
										allIcon [BelviriaMenuController.SHOP].gameObject.NGUISetActive (true);
								}
				
								if (allIcon [BelviriaMenuController.BACKTOMENU].gameObject.activeSelf) {
										allIcon [BelviriaMenuController.BACKTOMENU].gameObject.NGUISetActive (false);
								}
						}

						allIcon [BelviriaMenuController.OPTION].transform.localPosition = opt;
						allIcon [BelviriaMenuController.ACHIEVEMENT].transform.localPosition = acv;
			
				} else {
						// Main menu mode: every icon is hidden except options, which takes the
						// profile icon's slot.
						int max = allIcon.Length;
						for (int i = 0; i < max; i++) {
								allIcon [i].gameObject.NGUISetActive (false);
						}
			
						goldAddBtn.NGUISetActive (false);
						freeGoldCont.SetActive (false);
			
						allIcon [BelviriaMenuController.OPTION].gameObject.NGUISetActive (true);
		
						allIcon [BelviriaMenuController.OPTION].transform.localPosition = allIcon [BelviriaMenuController.PROFILE].transform.localPosition;
				}
				// Seeding curDisplayGold here stops Update from rewriting the label on the next
				// frame.
				curDisplayGold = BelviriaUserData.core.userGold;
				goldLabel.text = HinolanguageMgr.GetText ("gold", 0) + " : " + GeMoneyFormat (curDisplayGold);
		}

		/// <summary>
		/// Formats a number with a dot every three digits, counting from the right. It walks the
		/// digits backwards into teks, adds a dot after every third one unless it is the leading
		/// digit, and then reverses the list. Example: 1234567 becomes 1.234.567; 1000 becomes
		/// 1.000; 100 stays 100.
		/// </summary>
		private string GeMoneyFormat (int val)
		{
				string cont = val.ToString ();
				char[] splitcont = cont.ToCharArray ();
				int length = splitcont.Length;
				string result = string.Empty;
		
				int digitCount = 1;
		
				System.Collections.Generic.List<char> teks = new System.Collections.Generic.List<char> ();
		
				for (int i = length - 1; i >= 0; i--) {
						teks.Add (splitcont [i]);
			
						// digitCount is the position of the digit just added, counted from the
						// right. When it is a multiple of 3 and more digits follow, a separator
						// goes in.
						if (i != 0 && i != length - 1 && digitCount % 3 == 0) {
								teks.Add ('.');
						}
			
						digitCount++;
				}
		
				length = teks.Count;
		
				// Reverses teks back into reading order.
				for (int i = length - 1; i >= 0; i--) {
						result += teks [i];
				}
		
				return result;
		}

		public bool IsShowing ()
		{
				return isActive;
		}

		private GameObject lastGestureMessageObject;
		private Camera lastGestureCamera;
		/// <summary>
		/// Saves the current gesture camera and target before redirecting them, so that OnClose can
		/// restore them. Target defaults to this panel.
		/// </summary>
		public void InitGesture (GameObject target = null)
		{
				// This must be read before ReInsertScreenRaycastGesture and
				// ChangeGestureMessageTarget replace the values.
				lastGestureMessageObject = BelviriaFingerGesture.instance.targetGameObject;
				lastGestureCamera = BelviriaFingerGesture.instance.cameraTarget;
		
				BelviriaFingerGesture.instance.ReInsertScreenRaycastGesture (panelCamera);
		
				if (target == null)
						target = this.gameObject;
		
				BelviriaFingerGesture.instance.ChangeGestureMessageTarget (target);
		
				if (BelviriaGameData.showLogs)
						Debug.Log ("Menu Activated !!");
		}

		/// <summary>
		/// Points gestures back at this panel without touching the saved values that OnClose
		/// restores.
		/// </summary>
		public void ReinitGesture ()
		{
				BelviriaFingerGesture.instance.ReInsertScreenRaycastGesture (panelCamera);
				BelviriaFingerGesture.instance.ChangeGestureMessageTarget (this.gameObject);
		}

		/// <summary>
		/// The banner is hidden only when in-game ads are on and the user has bought nothing.
		/// </summary>
		public void OnBack ()
		{
				OnClose ();
				BelviriaResource.instance.PlayCancelSound ();
	
	
				if (BelviriaGameData.InGameAds && !BelviriaUserData.core.AlreadyBuyIAP ()) {
						BelviriaServiceAds.core.HideBannerAds ();
				}
		}

		public void OnAddGold ()
		{
				if (!BelviriaGameData.InAppPurchase)
						return;
				
				BelviriaResource.instance.PlayOKSound ();
				BelviriaIAPController.core.OpenIAPWindow ();
		}

		/// <summary>
		/// Reverses Activate. It restores the saved gesture camera and target and clears them so
		/// that a later close cannot restore them twice. It then hides the panel and resumes
		/// whichever scene object exists.
		/// </summary>
		public void OnClose ()
		{
				if (BelviriaGameData.showLogs)
						Debug.Log ("Onclose Active : " + isActive);
		
				if (!isActive)
						return;
		
				if (lastGestureCamera != null) {
						BelviriaFingerGesture.instance.ReInsertScreenRaycastGesture (lastGestureCamera);
						lastGestureCamera = null;
				}
		
				if (lastGestureMessageObject != null) {
						BelviriaFingerGesture.instance.ChangeGestureMessageTarget (lastGestureMessageObject);
						lastGestureMessageObject = null;
				}
		
				isActive = false;
		
				gameObject.NGUISetActive (false);

				panelBGRoot.NGUISetActive (false);
		
				// On the world map, closing also saves user data, so equipment and option changes
				// persist.
				if (BelviriaWorldMap.core != null) {
						BelviriaUserData.core.SaveData ();
						BelviriaWorldMap.core.AnimateAll ();
				}
		
				if (BelviriaGamePlay.instance != null)
						BelviriaGamePlay.instance.Continue ();

				if (BelviriaGameData.showLogs)
						Debug.Log ("Menu Deactivated !!");
		}

		public BelviriaFreeGold freeGold;

		private int curDisplayGold;
		/// <summary>
		/// The label is rebuilt only when the gold value changes, which covers purchases and
		/// upgrades made while the menu is open.
		/// </summary>
		void Update ()
		{
				if (curDisplayGold != BelviriaUserData.core.userGold) {
						curDisplayGold = BelviriaUserData.core.userGold;
						goldLabel.text = HinolanguageMgr.GetText ("gold", 0) + " : " + GeMoneyFormat (curDisplayGold);
				}
				
				// Runs only while disableChange is set. After disableDelay seconds it re-enables
				// every icon except the selected one and restores the back button.
				if (disableChange && disableElapsed < disableDelay) {
						disableElapsed += Time.deltaTime;
			
						if (disableElapsed >= disableDelay) {
								disableChange = false;
				
								int max = allIcon.Length;
								for (int i = 0; i < max; i++) {
										if (allIcon [i] != currentActiveIcon) {
												allIcon [i].Enable ();
										}
					
										backButton.color = Color.white;
										backButton.GetComponent<UIButtonScale> ().enabled = true;
								}
						}
				}
		}

		//TAP 1
		public bool controllerShowing;
		
		/// <summary>
		/// Finger index -999 means no finger is tracked. The first finger down becomes the movement
		/// finger. A finger landing on an object named SkillBlock while the game controller is
		/// enabled becomes the skill finger, and its block and start position are recorded.
		/// </summary>
		void OnFingerDown (FingerDownEvent evt)
		{
				gameController.OnTouchBegan (evt);
		
				if (gameController.moveFingerIndex == -999)
						gameController.moveFingerIndex = evt.Finger.Index;
						
				if (evt.Selection != null && gameController.IsEnable ()) {
						if (evt.Selection.name == "SkillBlock") {
								gameController.skillFingerIndex = evt.Finger.Index;
				
								curTouchSKill = evt.Selection.gameObject.GetComponent<BelviriaSkillBlock> ();
								lastRevolverPos = evt.Position;
								touchSkillElapsed = 0f;
						}
				}
		}

		//TAP 2
		void OnFingerMove (FingerMotionEvent evt)
		{
				// Only the tracked movement finger drives movement; other fingers are ignored.
				if (evt.Finger.Index == gameController.moveFingerIndex) {
			
						gameController.OnTouchMove (evt);
			
				}
		}
		
		/// <summary>
		/// Manhattan distance in screen pixels that turns a skill touch into a rotation instead of
		/// a tap.
		/// </summary>
		private float minRangeToRotate = 50f;
		private float touchSkillExecute = 1f;

		//TAP 3
		void OnFingerUp (FingerUpEvent evt)
		{
				// Releasing the movement finger frees the slot for the next OnFingerDown.
				if (evt.Finger.Index == gameController.moveFingerIndex) {
			
						gameController.OnTouchEnded (evt);
			
						gameController.moveFingerIndex = -999;
			
				}
		
				if (gameController.skillFingerIndex == evt.Finger.Index) {
						gameController.skillFingerIndex = -999;
			
						Vector2 pos = evt.Position;
			
						// Manhattan distance from the press point. Example: press at (100,200),
						// release at (160,210) gives 60+10=70, which is at least 50, so it
						// rotates. The x change is positive, so the direction is -1.
						float centriDist = Mathf.Abs (pos.x - lastRevolverPos.x) +
								Mathf.Abs (pos.y - lastRevolverPos.y);
			
						float revolveValue = (pos.x - lastRevolverPos.x) > 0 ? -1 : 1;
			
			
						if (centriDist >= minRangeToRotate) {
								gameController.RotateSkill (revolveValue);
						
						} else {
								// A short tap on the skill or shop page hands the touched block to
								// the skill menu, then clears it.
								if (currentIndex == BelviriaMenuController.SKILL) {
										if (BelviriaMenuSkill.core != null) {
												BelviriaMenuSkill.core.InsertSkill (curTouchSKill);
												curTouchSKill = null;
										}
								} else if (currentIndex == BelviriaMenuController.SHOP) {
										if (BelviriaMenuSkill.core != null) {
												BelviriaMenuSkill.core.InsertSkill (curTouchSKill);
												curTouchSKill = null;
										}
								}
						}
				}
		}

		private BelviriaSkillBlock curTouchSKill;
		private float touchSkillElapsed;

		private UnityEngine.Vector2 lastRevolverPos = UnityEngine.Vector2.zero;
	
		/// <summary>
		/// Hides the old page and deselects its icon before switching. It also closes the skill
		/// menu's shortcut panel if it is open, then shows and selects the new page. Index must be
		/// valid for both arrays.
		/// </summary>
		private void SetActiveMenu (int index)
		{
				if (currentActiveMenu != null) {
						currentActiveMenu.Hide ();
			
						currentActiveMenu.gameObject.NGUISetActive (false);
				}
		
				if (currentActiveIcon != null) {
						currentActiveIcon.Deselected ();
				}

				currentIndex = index;
		
				if (BelviriaMenuSkill.core != null && BelviriaMenuSkill.core.controllerRootPanel.gameObject.activeSelf) {
						BelviriaMenuSkill.core.OnShortcutBack ();
				}
		
				if (BelviriaMenuSkill.core != null && BelviriaMenuSkill.core.controllerRootPanel.gameObject.activeSelf) {
						BelviriaMenuSkill.core.OnShortcutBack ();
				}
		
				currentActiveMenu = allMenu [index];
				currentActiveIcon = allIcon [index];
		
				currentActiveMenu.gameObject.NGUISetActive (true);
				currentActiveMenu.Show ();
				currentActiveIcon.Selected ();
		
				BelviriaResource.instance.PlayHoverSound ();
		}

		/// <summary>
		/// Each page handler skips reselecting the current page, which would replay Hide/Show and
		/// the hover sound.
		/// </summary>
		public void OnProfile ()
		{
				if (currentIndex == BelviriaMenuController.PROFILE)
						return;
		
				SetActiveMenu (BelviriaMenuController.PROFILE);
		}

		public void OnEq ()
		{
				if (currentIndex == BelviriaMenuController.EQUIPMENT)
						return;

				SetActiveMenu (BelviriaMenuController.EQUIPMENT);
		}
		public void OnSkill ()
		{
				if (currentIndex == BelviriaMenuController.SKILL)
						return;
		
				SetActiveMenu (BelviriaMenuController.SKILL);
		}

		public void OnShop ()
		{
				if (currentIndex == BelviriaMenuController.SHOP)
						return;
		
				SetActiveMenu (BelviriaMenuController.SHOP);
		}

		public void OnAchievement ()
		{
				if (currentIndex == BelviriaMenuController.ACHIEVEMENT)
						return;
	
				SetActiveMenu (BelviriaMenuController.ACHIEVEMENT);
		}
	
		/// <summary>
		/// Asks for confirmation first; the exit runs only through the dialog's Exit button.
		/// </summary>
		public void OnBackToMainMenu ()
		{
				BelviriaResource.instance.PlayHoverSound ();
		
				BelviriaDialogController.core.AddDialog (2, 
						"Exit Game", "You will not receive any Gold if you Quit the Game.", 
						2, OnExit, null, "Exit", "Cancel");
		}

		/// <summary>
		/// Tears down gameplay, closes the menu, flags the result controller and loads the world
		/// map scene behind a transition.
		/// </summary>
		private void OnExit ()
		{
				BelviriaResource.instance.PlaySelectSound ();		

				BelviriaGamePlay.instance.Destroy ();
			
				OnClose ();
	
				BelviriaResultController.fromMe = true;

				BelviriaServiceAnalytic.core.Log ("Game_Escape");

				BelviriaRootController.instance.ShowTransitionSceneLoading ("BelviriaWorldMap", 1f);
		}

		public void OnOption ()
		{
				if (currentIndex == BelviriaMenuController.OPTION)
						return;
	
				SetActiveMenu (BelviriaMenuController.OPTION);
		}
}
