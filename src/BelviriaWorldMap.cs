/*
 * Runs the world map scene. It unlocks stages up to the player's highest level, restores the
 * selected stage and the lap times for each difficulty, and lets the player pan, pinch-zoom and
 * tap stages. Finger events drag the map container, and Update clamps it to the screen bounds each
 * frame. A quick short tap selects and centers a stage, or starts the one already selected. Static
 * fromMe flags from the prologue and result controllers decide music and pool setup. AnimateAll,
 * run when returning from the menu, records a finished run, unlocks the next stage and recomputes
 * the map score.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DG.Tweening;

public class BelviriaWorldMap : BelviriaMonoBehaviour {
	
		/// <summary>
		/// Set in Start so other scenes can tell the world map ran.
		/// </summary>
		public static bool fromMe = false;
		/// <summary>
		/// Lap time of the stage launched by OnStart, with its colons removed and parsed as an
		/// integer, so 01:23:45 becomes 12345.
		/// </summary>
		public static int lastSelectedLapTime = 0;
		
		public tk2dSprite worldMapDot;
		public Camera rootCamera;
		public Camera uiCamera;
		public WorldmapSubtitle worldmapSubtitle;
		public GameObject WMContainer;
		public UILabel chapterLabel;
		public UILabel mapNameLabel;
		/// <summary>
		/// Seconds between characters while the stage name label is typed out.
		/// </summary>
		private float mapNameDelay = 0.05f;
		private float mapNameElapsed = 0f;
		private bool mapNameAnimating = false;
		[System.NonSerialized] public static string[] mapNames = new string[]{	"Alnaschar",
																				"Green Land",
																				"Green Hill",
																				"Cactus Desert",
																				"Scarab Sands",
																				"Land of Silence",
																				"Cold Plains",
																				"Frosty Field",
																				"Gloomy Tundra",
																				"Burnt Savana",
																				"Valley of Magma",
																				"Vulcanic Path",
																				"Land of Darkness",
																				"Deadly Wasteland",
																				"Forgotten Castle",
																				"Dungeon of Myst"};
		public tk2dSprite frameBottom;
		public tk2dSprite frameTop;
		public UISprite profileButton;

		//Drag
		private float curMapWidth = 0f;
		/// <summary>
		/// Half the map size at the current scale, together with curMapWidth above; recomputed in
		/// Update and SetCenterSelectedMap and used as the clamp bounds for the container.
		/// </summary>
		private float curMapHeight = 0f;
		private Vector2 xBound = new Vector2(2f,-2f);
		private Vector2 yBound = new Vector2(3.35f,-1.3f);
		private float mapWidth = 1280f;
		private float mapHeight = 853f;
		/// <summary>
		/// Pinch zoom keeps the container scale between minScale and maxScale; startScale is
		/// applied in Start.
		/// </summary>
		private float minScale = 0.7f;
		private float maxScale = 1.8f;
		private float startScale = 1.3f;
		/// <summary>
		/// Scale change per unit of pinch delta, so a delta of 40 adds 0.2.
		/// </summary>
		private float pinchScaleFactor = 0.005f;
		private bool isDragging = false;
		private float startMoveElapsed = 0f;
		private float startMoveDelay = 0.05f;
		private bool isPinching = false;
		private Vector3 pinchScale = Vector3.one;

		//Data
		public List<BelviriaMap> allStages;

		private BelviriaMap curSelectedMap;
		private int mapIndex = 0;
		/// <summary>
		/// Prefix typed so far and the full stage name being revealed by Update; mapIndex is the
		/// next character to add.
		/// </summary>
		private string curAnimatedMapLabel = string.Empty;
		private string curMapName = string.Empty;

		public static BelviriaWorldMap core;

		/// <summary>
		/// Difficulty index 0 to 2, copied from BelviriaGameData in Start; it is -1 only before
		/// that.
		/// </summary>
		private int curDifficulty = -1;

		/// <summary>
		/// Resting positions captured in Start before Animate moves these objects off their places,
		/// so the tweens know where to return.
		/// </summary>
		private Vector3 frameTopPos;
		private Vector3 frameBottomPos;
		private Vector3 profilePos;

		/// <summary>
		/// Makes OnStart launch a stage only once per scene.
		/// </summary>
		private bool alreadySelected = false;

		/// <summary>
		/// Indexed by curDifficulty, so it needs at least three entries.
		/// </summary>
		public BelviriaMapDifficulty[] difficulties;
		private BelviriaMapDifficulty curMapDifficulty;


		/// <summary>
		/// Registering core and redirecting gestures in Awake makes them ready before any Start
		/// runs.
		/// </summary>
		void Awake () {
				core = this;
		
				BelviriaFingerGesture.instance.ReInsertScreenRaycastGesture(null);
				BelviriaFingerGesture.instance.ChangeGestureMessageTarget(this.gameObject);
		}
	   
		// Use this for initialization
		void Start () {
			
				animateSubText = true;
		
				// ChangeDifficulty runs here, so lap times for the saved difficulty are loaded
				// before the stages are shown.
				curDifficulty = BelviriaGameData.curMapDifficulty;
				this.ChangeDifficulty();
		
				fromMe = true;
				alreadySelected = false;
		
				pinchScale.x = startScale;
				pinchScale.y = startScale;
		
				WMContainer.transform.localScale = pinchScale;
		
				// With maxLevel 4, stages of level 1 to 4 are activated and GenerateAllNote runs
				// on levels 1 to 3 only, not on the newest stage.
				int totalMap = allStages.Count;
				int maxLevel = BelviriaUserData.core.userLastMapLevel;
				
				if(BelviriaGameData.openAllMap) {
						maxLevel = totalMap;
				}
		
				for(int i = 0; i < totalMap; i++) {
						BelviriaMap map = allStages[i];
						if(map.Level <= maxLevel ) {
								map.gameObject.SetActive(true);
				  
								if(map.Level != maxLevel) {
										map.GenerateAllNote();
								}
						}
				}
		
				// Selects and centers the stage whose GameObject name matches the saved one.
				SetDefaultSelectedMap();

				
				if(BelviriaPrologueController.fromMe){
						BelviriaResource.instance.PlayBGM("Kitaria Force Bender - Far East Village");
						BelviriaPrologueController.fromMe = false;
				}
		
				// The result flag is copied first because the block below clears it, and OnProfile
				// at the end still needs to know that the scene came from a result.
				bool comeFromResult = false;
		
				if(BelviriaResultController.fromMe){
						comeFromResult = true;
				}	
		
				if(BelviriaResultController.fromMe) {
						// Creates the Game pool under BelviriaPool, keeps it across scene loads,
						// then frees assets not in use.
						GameObject belviriaPool = GameObject.Find("BelviriaPool");
						PathologicalGames.PoolManager.Pools.Create("Game", belviriaPool);
						PathologicalGames.PoolManager.Pools["Game"].dontDestroyOnLoad = true;
			
						BelviriaResource.instance.PlayBGM("Kitaria Force Bender - Far East Village");
						BelviriaResultController.fromMe = false;
			
						Resources.UnloadUnusedAssets();
				}
				
				// Captured before Animate, which moves these objects to fixed start positions
				// before tweening them back.
				frameTopPos = frameTop.transform.position;
				frameBottomPos = frameBottom.transform.position;
				profilePos = profileButton.transform.localPosition;
				
				Animate();

				
				// Coming from a result opens the profile menu, which hides the map until
				// AnimateAll restores it.
				if(comeFromResult){
						OnProfile();
				}
		}
	
		/// <summary>
		/// Consumes the finished-level flag once. It stores the run's lap time for the current
		/// difficulty on the stage matching curMapLevel and saves that difficulty's lap string. If
		/// the finished stage is the highest unlocked one and not level 16, it opens the next
		/// stage, reports an achievement, raises userLastMapLevel and sets pauseButton, unless a
		/// demo build is past demoLastStage. curMapLevel is then reset to -1. Without a finished
		/// level, it only reloads the lap times.
		/// </summary>
		void CheckUserFinishTheLevel() {
				if(BelviriaUserData.core.userFinishTheLevel == true) {
						int totalMap = allStages.Count;
						BelviriaUserData.core.userFinishTheLevel = false;
			
						totalMap = allStages.Count;
			
						BelviriaMap finMap = null;
						string bestLapTime = BelviriaGameData.curLastLapTime;
						for(int i = 0; i < totalMap; i++) {
								if(BelviriaGameData.curMapLevel == allStages[i].Level) {
										finMap = allStages[i];
										if(bestLapTime != string.Empty ) {
												finMap.SetLapTime(curDifficulty, bestLapTime);
										BelviriaGameData.curLastLapTime = string.Empty;
												this.SaveLapTime(curDifficulty);
										}
										break;
								}
						}
			
						Debug.Log("Cur Map Level : " + BelviriaGameData.curMapLevel);
						//Open Next Map
						if(BelviriaGameData.curMapLevel == BelviriaUserData.core.userLastMapLevel && BelviriaGameData.curMapLevel != 16 && finMap != null) {
								if(!BelviriaGameData.demoVersion || BelviriaUserData.core.userLastMapLevel <= BelviriaGameData.demoLastStage ){
										Debug.Log("Open Next Map !!");
					
										finMap.OpenNextMap(true);
										BelviriaServiceCenterNative.core.ReportAchievement("YOUR_ACHIEVEMENT_ID");

										// Blocks OnProfile and stage taps until EnableButton
										// clears it.
										pauseButton = true;
					
										BelviriaUserData.core.userLastMapLevel++;
								}else{
										Debug.Log("Demo Version Finish !!");
								}
				
								BelviriaUserData.core.SaveUserData();
						}
		  
						BelviriaGameData.curMapLevel = -1;    
						
						return;
				}
				this.LoadLapTime(BelviriaGameData.curMapDifficulty);
		}

		private bool pauseButton = false;

		/// <summary>
		/// The only place in this class where pauseButton is cleared.
		/// </summary>
		public void EnableButton(){
				pauseButton = false;
		}

		/// <summary>
		/// Cycles 0, 1, 2, 0 and stores the choice globally; ignored while the menu is open.
		/// </summary>
		public void OnChangeDifficulty() {
				if(BelviriaMenuController.core.IsShowing() )
						return;
		             
				BelviriaResource.instance.PlayHoverSound();
		
				this.curDifficulty++;
				if(this.curDifficulty == 3 ){
						this.curDifficulty = 0;
				}
		
				BelviriaGameData.curMapDifficulty = this.curDifficulty;
		
				this.ChangeDifficulty();
		}
		
		/// <summary>
		/// Deselects the previous difficulty button, selects the one at curDifficulty, and reloads
		/// that difficulty's lap times into the stages.
		/// </summary>
		private void ChangeDifficulty(){
				if(curMapDifficulty != null){
						curMapDifficulty.Deselected();
				}
				curMapDifficulty = difficulties[this.curDifficulty];
				curMapDifficulty.Selected();
				this.LoadLapTime(this.curDifficulty);
		}
	
		/// <summary>
		/// Rewrites the stored lap strings for all three difficulties, in the same format as
		/// SaveLapTime(int).
		/// </summary>
		private void SaveLapTime() {
				int totalMap = allStages.Count;
		
				string tempLapTime = string.Empty;
				for(int j = 0; j < 3; j++ ){
			
						tempLapTime = string.Empty;
			
						for(int i = 0; i < totalMap; i++) {
								tempLapTime += allStages[i].Level + "-" + allStages[i].GetLapTime(j) + "_";
						}
			
						tempLapTime = tempLapTime.Substring(0, tempLapTime.Length - 1);
						BelviriaUserData.core.SaveMapLapTime(j, tempLapTime);
				}
		}
	
		/// <summary>
		/// Applies every non-empty stored lap string to the stages by position; the level number
		/// before the dash is parsed but not used for the lookup.
		/// </summary>
		private void LoadLapTime() {
				for(int i = 0; i < 3; i ++ ){
						string storedLapTime = BelviriaUserData.core.LoadMapLapTime(i);
			
						if(storedLapTime == string.Empty )
								continue;
			
						string[] mapLapTime = storedLapTime.Split(new char[] { '_' });
						int totalStoredMap = mapLapTime.Length;
			
						for(int j = 0; j < totalStoredMap; j++) {
								string[] lapTime = mapLapTime[j].Split(new char[] {'-'});
								int mapLevel = int.Parse(lapTime[0]);
								string time = lapTime[1];
								allStages[j].SetLapTime(i, time);
						}
				}
		}
		
		/// <summary>
		/// Sums a score over all difficulties from the stored lap strings. Each time has its colons
		/// removed and is read as an integer, and each nonzero time adds 50000 minus that value.
		/// For example, 01:23:45 reads as 12345 and adds 37655, while 00:00:00 adds nothing. The
		/// total goes to BelviriaGameData.gameMapScore.
		/// </summary>
		public void SaveMapScore(){
				int totalScore = 0;
				
				for(int i = 0; i < 3; i ++ ){
						string storedLapTime = BelviriaUserData.core.LoadMapLapTime(i);
			
						if(storedLapTime == string.Empty )
								continue;
			
						string[] mapLapTime = storedLapTime.Split(new char[] { '_' });
						int totalStoredMap = mapLapTime.Length;
			
						for(int j = 0; j < totalStoredMap; j++) {
								string[] lapTime = mapLapTime[j].Split(new char[] {'-'});
								string time = lapTime[1];
				
								string[] timePart = time.Split(new char[] { ':' });
								string timeText = timePart[0] + string.Empty +   timePart[1] +  string.Empty +  timePart[2] ;
								int finalMapTime = int.Parse(timeText);
				
								if(finalMapTime > 0)
										totalScore += (50000 - finalMapTime);
						}
				}
		
				Debug.Log("Total Map Score : " + totalScore);
				BelviriaGameData.gameMapScore = totalScore;
		}
	
		/// <summary>
		/// Builds level-time pairs joined by underscores, such as 1-00:12:34_2-00:00:00, and drops
		/// the trailing underscore before saving it for that difficulty.
		/// </summary>
		private void SaveLapTime(int diff) {
				int totalMap = allStages.Count;
		
				string tempLapTime = string.Empty;
				for(int i = 0; i < totalMap; i++) {
						tempLapTime += allStages[i].Level + "-" + allStages[i].GetLapTime(diff) + "_";
				}
		
				tempLapTime = tempLapTime.Substring(0, tempLapTime.Length - 1);
				BelviriaUserData.core.SaveMapLapTime(diff, tempLapTime);
		}
	
		/// <summary>
		/// An empty stored string resets every stage to 00:00:00 for that difficulty. Otherwise
		/// entry i of the split string goes to stage i, so the stored order must match allStages.
		/// </summary>
		private void LoadLapTime(int diff) {
				string storedLapTime = BelviriaUserData.core.LoadMapLapTime(diff);
		
				int totalMap = allStages.Count;
		
				if(storedLapTime == string.Empty ) {
						for(int i = 0; i < totalMap; i++) {
								allStages[i].SetLapTime(diff, "00:00:00");
						}
						return;
				}
		
				string[] mapLapTime = storedLapTime.Split(new char[] { '_' });
		
				for(int i = 0; i < totalMap; i++) {
						string[] lapTime = mapLapTime[i].Split(new char[] {'-'});
						int mapLevel = int.Parse(lapTime[0]);
						string time = lapTime[1];
						allStages[i].SetLapTime(diff, time);
				}        
		}
		
		/// <summary>
		/// Refreshes the subtitle text from the language manager's selectMap entry.
		/// </summary>
		public void ChangeLanguage(){
				this.worldmapSubtitle.subtitleLabel.text = HinolanguageMgr.GetText("selectMap", 0);
		}
		
		private bool animateSubText = false;
		/// <summary>
		/// With animate true, it drops the frames and profile button to fixed start positions and
		/// tweens them back to the positions stored in Start, with the top and bottom frames
		/// starting after 0.4 and 0.5 seconds. It then recenters the selected stage. With false, it
		/// only sets animateSubText.
		/// </summary>
		public void Animate(bool animate = true){
				animateSubText = true;
				
				if(animate){
						Vector3 temp = frameTop.transform.position;
						temp.y = 607f;
						frameTop.transform.position = temp;
			
						temp = frameBottom.transform.position;
						temp.y = -13;
						frameBottom.transform.position = temp;
			
						temp = profileButton.transform.localPosition;
						temp.y = -290;
						profileButton.transform.localPosition = temp;
			
						frameTop.transform.DOMoveY(frameTopPos.y, 1f).SetDelay(0.4f).SetEase(Ease.OutExpo);
						frameBottom.transform.DOMoveY(frameBottomPos.y, 1f).SetDelay(0.5f).SetEase(Ease.OutExpo);
			
						profileButton.transform.DOLocalMoveY(profilePos.y, 1f).SetEase(Ease.OutExpo);;
			
						if(curSelectedMap != null ) {
								SetCenterSelectedMap();
						}
				}
		}
		
		/// <summary>
		/// Undoes what OnProfile hid and replays the entrance animations. It then records any
		/// finished run before SaveMapScore, so the new lap time counts in the score.
		/// </summary>
		public void AnimateAll(){
				this.rootCamera.gameObject.SetActive(true);
				this.uiCamera.gameObject.SetActive(true);
		
				this.WMContainer.GetComponent<Collider>().enabled = true;
				
				Animate();
				worldmapSubtitle.Animate();
		
				CheckUserFinishTheLevel();
		
				SaveMapScore();
		}

		/// <summary>
		/// Matches on the stage GameObject name, not its level; with no match, no stage is
		/// selected.
		/// </summary>
		private void SetDefaultSelectedMap() {
				string savedMap = BelviriaUserData.core.userCurrentSelectedStage;
		
	
				int totalMap = allStages.Count;
				for(int i = 0; i < totalMap; i++) {
			BelviriaMap stage = allStages[i];
						if(stage.name == savedMap) {
								curSelectedMap = stage;
								curSelectedMap.Select();
				  
								this.SetCenterSelectedMap();
								break;
						}
				}
		}
	
		/// <summary>
		/// Time since the last finger down, which OnFingerUp uses to tell a tap from a drag.
		/// </summary>
		private float dragElapsed = 0f;
		private float startDragX = 0f;
		private float startDragY = 0f;
	
		/// <summary>
		/// Clamps the container each frame. At scale 1.3 the half width is 1280 × 1.3 × 0.5 = 832,
		/// so x stays between GAME_WIDTH − 832 and 832; y is handled the same way using 853.
		/// </summary>
		void Update () {
				dragElapsed += Time.deltaTime;
	
				Vector3 pos = WMContainer.transform.position;
		
				this.curMapWidth = this.mapWidth * this.WMContainer.transform.localScale.x * 0.5f;
				this.curMapHeight = this.mapHeight * this.WMContainer.transform.localScale.y * 0.5f;
		
				if(pos.x >= this.curMapWidth)
						pos.x = this.curMapWidth;
		
				if(pos.x <= (BelviriaGameData.GAME_WIDTH - this.curMapWidth) )
						pos.x = (BelviriaGameData.GAME_WIDTH - this.curMapWidth);
		
				if(pos.y >= this.curMapHeight)
						pos.y = this.curMapHeight;
		
				if(pos.y <= (BelviriaGameData.GAME_HEIGHT - this.curMapHeight) )
						pos.y = (BelviriaGameData.GAME_HEIGHT - this.curMapHeight);
		
				this.WMContainer.transform.position = pos;
		
				// Reveals one more character of the stage name every 0.05 seconds, so a 10-letter
				// name takes 0.5 seconds, and sets the full text at the end.
				if(this.mapNameAnimating == true && this.mapNameElapsed < this.mapNameDelay ) {
						this.mapNameElapsed += Time.deltaTime;
						if(this.mapNameElapsed >= this.mapNameDelay ) {
								this.mapNameElapsed = 0f;
				  
								this.curAnimatedMapLabel += this.curMapName[this.mapIndex].ToString();
				  
								this.mapIndex++;
				  
								this.mapNameLabel.text = this.curAnimatedMapLabel;
				  
								if(this.mapIndex == this.curMapName.Length ) {
										this.mapNameAnimating = false;
										this.mapNameLabel.text = this.curMapName;
								}
						}
				}
		}
	
		protected override void OnTap(TapGesture gesture) {
		}

		/// <summary>
		/// Shifts the container so the selected stage lands at 450, 300, clamps the target with the
		/// same bounds as Update, and tweens there in 0.2 seconds. It then restarts the name typing
		/// with the stage's label text. curSelectedMap must be set before this is called.
		/// </summary>
		private void SetCenterSelectedMap() {
				Vector2 centerPoint = new Vector2(450f, 300f);

				float diffX = centerPoint.x - curSelectedMap.transform.position.x;
				float diffY = centerPoint.y - curSelectedMap.transform.position.y;

				Vector3 targetPos = WMContainer.transform.position;
				targetPos.x += diffX;
				targetPos.y += diffY;
		
		this.curMapWidth = this.mapWidth * this.WMContainer.transform.localScale.x * 0.5f;
		this.curMapHeight = this.mapHeight * this.WMContainer.transform.localScale.y * 0.5f;
		
		if(targetPos.x >= this.curMapWidth)
			targetPos.x = this.curMapWidth;
		
		if(targetPos.x <= (BelviriaGameData.GAME_WIDTH - this.curMapWidth) )
			targetPos.x = (BelviriaGameData.GAME_WIDTH - this.curMapWidth);
		
		if(targetPos.y >= this.curMapHeight)
			targetPos.y = this.curMapHeight;
		
		if(targetPos.y <= (BelviriaGameData.GAME_HEIGHT - this.curMapHeight) )
			targetPos.y = (BelviriaGameData.GAME_HEIGHT - this.curMapHeight);
		
		WMContainer.transform.DOMove(targetPos, 0.2f).SetEase(Ease.OutExpo);
		
		mapNameAnimating = true;
		mapNameElapsed = 0f;
		curMapName = curSelectedMap.mapName.text;
		curAnimatedMapLabel = string.Empty;
		mapIndex = 0;
		mapNameLabel.text = curAnimatedMapLabel;
		}

		/// <summary>
		/// Only the first finger counts. Its position and a zeroed timer feed the tap test in
		/// OnFingerUp. A drag starts only when the touched object is named WorldRoot or contains
		/// map in its name, and it records the start positions of the container and the finger.
		/// </summary>
		protected override void OnFingerDown(FingerDownEvent evt) {
				if(BelviriaDialogController.core.IsDialogActive() ) {
						return;
				}
		
				if(BelviriaMenuController.core.IsShowing() ) {
						return;
				}
		
				if(evt.Finger.Index != 0 )
						return;
		
				dragElapsed = 0f;
				startDragX = evt.Position.x;
				startDragY = evt.Position.y;
		
		if(evt.Selection != null ) {
						if(evt.Selection.name == "WorldRoot" || evt.Selection.name.IndexOf("map") != -1  ) {
								isDragging = true;
				draggedObject = WMContainer;
				fingerPos = new Vector3(evt.Position.x, evt.Position.y, 0);
				startFingerPos = fingerPos;
				startObjPos = draggedObject.transform.position;
				startMoveElapsed = 0f;
			}
		}
	}

		/// <summary>
		/// Moves the container by the finger's total offset from where the drag began, not by
		/// per-frame deltas, and does nothing during a pinch; Update then clamps the result.
		/// </summary>
		protected override void OnFingerMove(FingerMotionEvent evt) {
				if(BelviriaDialogController.core.IsDialogActive() ) {
						return;
				}
		
				if(BelviriaMenuController.core.IsShowing() ) {
						return;
				}
		
				if(evt.Finger.Index != 0 )
						return;
		
				if(isDragging == true && isPinching == false && draggedObject != null ) {
					fingerPos = new Vector3(evt.Position.x, evt.Position.y, 0);
					Vector3 newPos = startObjPos + (fingerPos - startFingerPos);
					draggedObject.transform.position = newPos;
		}
	}
	
		/// <summary>
		/// Launches the selected stage once. It stores the stage's lap time as an integer, sets its
		/// map data and level, saves it as the current stage and loads GamePlay. core is cleared
		/// even when no stage is selected.
		/// </summary>
		public void OnStart() {
		
				if(alreadySelected ) {
						return;
				}
		
				if(curSelectedMap != null ) {
						alreadySelected = true;
		
						string[] mapTime = curSelectedMap.timeInd.text.Split(new char[] { ':' });
						string time = mapTime[0] + string.Empty + mapTime[1] +  string.Empty + mapTime[2] ;
						lastSelectedLapTime = int.Parse(time);
						
						BelviriaGameData.curMapData = BelviriaMapData.GetMapData(curSelectedMap.name);
						BelviriaGameData.curMapLevel = curSelectedMap.Level;
						BelviriaUserData.core.userCurrentSelectedStage = curSelectedMap.name;
						BelviriaUserData.core.SaveUserData();
			
						BelviriaResource.instance.PlaySelectSound();
	  
						BelviriaRootController.instance.ShowTransitionSceneLoading("GamePlay", 1f);
				}
		
				BelviriaWorldMap.core = null;
		}

		/// <summary>
		/// Opens the menu unless it is already showing or pauseButton is set. It hides the map
		/// camera and collider, which AnimateAll later restores, and hides banner ads when in-game
		/// ads are on and the player has no purchase.
		/// </summary>
		public void OnProfile() {
	
				if(BelviriaMenuController.core.IsShowing() || pauseButton ) {
						return;
				}
		
				rootCamera.gameObject.SetActive(false);
		
				this.WMContainer.GetComponent<Collider>().enabled = false;
		
				BelviriaMenuController.core.Show();
		
				BelviriaResource.instance.PlayOKSound();
				
				if(BelviriaGameData.InGameAds && !BelviriaUserData.core.AlreadyBuyIAP()){
						BelviriaServiceAds.core.HideBannerAds();
				}
		}

		public void OnShop() {
		}
	
		/// <summary>
		/// Drag state is cleared before the dialog and menu checks so it is never left set. A
		/// release counts as a tap only if the finger moved at most 7 units within 0.25 seconds.
		/// </summary>
		protected override void OnFingerUp(FingerUpEvent evt) {
				if(isDragging == true ) {
						isDragging = false;
			draggedObject = null;
		}
		
				if(BelviriaDialogController.core.IsDialogActive() ) {
						return;
				}
		
				if(BelviriaMenuController.core.IsShowing() ) {
						return;
				}
		
				float diffX = evt.Position.x - this.startDragX;
				float diffY = evt.Position.y - this.startDragY;
		
				float distance = Mathf.Sqrt(diffX * diffX + diffY * diffY);
		
				if(distance > 7 || dragElapsed > 0.25f ) {
						return;
				}
		
				if(BelviriaGameData.InGameAds && !BelviriaUserData.core.AlreadyBuyIAP()){
						BelviriaServiceAds.core.HideBannerAds();
				}
		
				// A first tap on a stage selects and centers it. Tapping the already selected
				// stage starts it, flagging the last boss battle when its level is MAX_STAGE.
				if(evt.Selection != null && isPinching == false && this.pauseButton == false && evt.Selection.name.IndexOf("map") != -1 ) {
						BelviriaMap touchMap = evt.Selection.gameObject.GetComponent<BelviriaMap>();
			if(curSelectedMap != touchMap ) {
							if(curSelectedMap != null ) {
								curSelectedMap.Deselect();
						}
			
						curSelectedMap = touchMap;
						curSelectedMap.Select();
			
						this.SetCenterSelectedMap();
						
						if(BelviriaGameData.showLogs){
								Debug.Log("Selecting Map : " + curSelectedMap.name);
						}
						BelviriaResource.instance.PlayHoverSound();
				}
				else {
						if(curSelectedMap.Level == BelviriaGameData.MAX_STAGE ) {
								if(BelviriaGameData.showLogs){
										Debug.Log("Entering Last Boss Battle !!");
								}
								BelviriaGameData.isLastBoosBattle = true;
						}
						else {
								BelviriaGameData.isLastBoosBattle = false;	
						}
			
						this.OnStart();
			}
		}
	}

		/// <summary>
		/// The Started phase enables pinching. Updated adds Delta × 0.005 to the current scale and
		/// clamps it to 0.7 to 1.8, checking the x axis only. Any other phase ends the pinch. For
		/// example, scale 1.3 with a delta of 40 becomes 1.5.
		/// </summary>
		protected override void OnPinch(PinchGesture gesture) {
				if(BelviriaDialogController.core.IsDialogActive() )
						return;
		
		if(gesture.Phase == ContinuousGesturePhase.Started) {
			isPinching = true;
			startMoveElapsed = 0f;
		}
		else if(gesture.Phase == ContinuousGesturePhase.Updated) {
						if(isPinching == true ) {
								pinchScale.x = WMContainer.transform.localScale.x + gesture.Delta * pinchScaleFactor;
								pinchScale.y = WMContainer.transform.localScale.y + gesture.Delta * pinchScaleFactor;
			
								WMContainer.transform.localScale = pinchScale;
				
								if(WMContainer.transform.localScale.x < minScale) {
										pinchScale.x = minScale;
										pinchScale.y = minScale;
					WMContainer.transform.localScale = pinchScale;
								}
								else if(WMContainer.transform.localScale.x > maxScale ) {
										pinchScale.x = maxScale;
										pinchScale.y = maxScale;
										WMContainer.transform.localScale = pinchScale;
								}
			}
		}
		else if(isPinching) {
			isPinching = false;
		}
	}

}
