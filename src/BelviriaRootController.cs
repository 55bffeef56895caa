/*
 * Persistent root controller that survives scene loads. Awake keeps a single instance, and Start
 * parses the XML assets into static data, creates the shared loading overlay and connects the
 * native service. ShowTransitionSceneLoading shows the overlay and loading page, then loads the
 * scene now or stores it for Update to load after a delay. OnGUI hides the overlay with a fade
 * once no level is loading and no delayed load is pending. Update also routes the Escape key to
 * the open screen that should go back and debounces presses by half a second.
 */
using UnityEngine;
using System;
using DG.Tweening;
using Random = UnityEngine.Random;
using Opencoding.CommandHandlerSystem;

using PathologicalGames;

public class BelviriaRootController : BelviriaMonoBehaviour {	
	public static BelviriaRootController instance = null;

	private string currentLoadedStage = string.Empty;

	public GameObject loadingSprite;
	private GameObject loadingGO;

	private AudioSource gameBGM;

	public TextAsset chatDialogXML, gameDataXML, gameMapXML, gameSpawnerXML, gameMonsterXML, gameSkillXML, gameItemXML, gameAchievementXML;

	private void Awake () {
		Application.targetFrameRate = 60; 
		DOTween.Init(false, false, LogBehaviour.ErrorsOnly);

		// A second instance removes only this component and returns before claiming instance.
		if(instance != null && instance != this) {
			Destroy(this);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// User data is constructed first, but its own Init runs last, after every static table has
	/// been loaded.
	/// </summary>
	void Init() {
		BelviriaUserData userData = new BelviriaUserData();
    	BelviriaChatStory.InitStoryChatData(chatDialogXML);
		BelviriaMapData.Init(gameMapXML);
		BelviriaStat.Init(gameDataXML);
		BelviriaAttribute.Init(gameDataXML);
		BelviriaSkill.Init(gameSkillXML);
		BelviriaItem.Init(gameItemXML);
		BelviriaAchievementData.Init(gameAchievementXML);
    	userData.Init();
	}

	float frameFreq = 30f;
	protected override void Start() {
		Init();

		// The overlay is created once and kept across loads, so the same object spans every
		// transition; it starts inactive.
		loadingGO = Instantiate(loadingSprite, new Vector3(0.5f, 0.5f, 11.0f), Quaternion.identity);
		loadingGO.name = "StaticLoading";
		loadingGO.SetActive(false);
		DontDestroyOnLoad(loadingGO);
		
		gameBGM = GetComponent<AudioSource>();
		
		backButtonPressElapsed = 0;

		BelviriaServiceCenterNative.core.Activate();
		Invoke("AuthPlayService", 0.2f);
	}

	void AuthPlayService() {
		BelviriaServiceCenterNative.core.Connect();
	}

	bool showMemoryItems = false;
	public static bool pauseUpdate;

	float beforeTransitionDelay = 0;
	float beforeTransitionElapsed;
	bool waitingMode = false;
	/// <summary>
	/// Clearing waitingMode lets OnGUI hide the overlay once the load has finished.
	/// </summary>
	void LoadSceneFromTransitionDelay() {
		TransitionManager.Instance.LoadScene(currentLoadedStage, false);
		waitingMode = false;
	}

	float backButtonPressElapsed;
	float backButtonDelay = 0.5f;

	protected override void Update() {
		if(Time.frameCount % frameFreq == 0)
			System.GC.Collect();

		// Counts the debounce window down to exactly 0, because the check below treats any
		// non-zero value as still blocked.
		if(backButtonPressElapsed > 0) {
			backButtonPressElapsed -= Time.deltaTime;
			if(backButtonPressElapsed <= 0)
				backButtonPressElapsed = 0;
		}

		// While back is disabled or debounced, Escape is only logged; the delayed transition timer
		// below runs either way.
		if(!BelviriaGameData.enableBackButton || backButtonPressElapsed != 0) {
			if (Input.GetKeyUp(KeyCode.Escape)) {
				Debug.Log("Escape Key Disabled!");
			}
		}
		else if (Input.GetKeyUp(KeyCode.Escape)) {
			// allowExit starts true and each check that blocks or consumes the key clears it.
			// Earlier checks take precedence, so at most one screen acts on a press.
			bool allowExit = true;
			if(Application.isLoadingLevel) {
				allowExit = false;
			}

			if(loadingGO.activeSelf) {
				allowExit = false;
			}
			
			if(BelviriaChatStory.core != null) {
				if(BelviriaChatStory.core.IsActive()) {
					allowExit = false;
				}
			}
			
			if(BelviriaDialogController.core != null) {
				if(BelviriaDialogController.core.GetDialogLength() != 0) {
					allowExit = false;
				}
			}

			if(BelviriaCreditsController.IsInMe && allowExit) {
				BelviriaCreditsController.core.OnBack();
				allowExit = false;
			}

			if(BelviriaHowToController.core.IsShowing && allowExit) {
				BelviriaHowToController.core.OnBack();
				allowExit = false;
			}

			if(BelviriaIAPController.core != null) {
				if(BelviriaIAPController.core.isShowing) {
					allowExit = false;
				}
			}

			if(BelviriaMenuController.core != null && allowExit) {
				if(BelviriaMenuController.core.IsShowing()) {
					if(BelviriaMenuController.core.controllerShowing) {
						// Menu pages 2 and 5 both go back through the skill menu's shortcut back.
						if(BelviriaMenuController.core.currentIndex == 2) {
							BelviriaMenuSkill.core.OnShortcutBack();
							allowExit = false;
						} else if(BelviriaMenuController.core.currentIndex == 5) {
							BelviriaMenuSkill.core.OnShortcutBack();
							allowExit = false;
						}
					} else {
						BelviriaMenuController.core.OnBack();
						allowExit = false;
					}
				}
			}

			// During gameplay with the menu closed, Escape calls Pause(false) instead of leaving.
			if(BelviriaGamePlay.instance != null && allowExit && BelviriaMenuController.core != null && !BelviriaMenuController.core.IsShowing()) {
				BelviriaGamePlay.instance.Pause(false);
				allowExit = false;
			}

			if(BelviriaWorldMap.core != null && allowExit) {
				BelviriaUserData.core.SaveData();
				BelviriaResource.instance.PlaySelectSound();
				BelviriaRootController.instance.ShowTransitionSceneLoading("MainMenu", 1f);
			}

			// Only the main menu asks for confirmation; OnDialogClose quits on YES and does
			// nothing on NO.
			if(BelviriaMainMenu.IsInMainMenu && allowExit) {
				AndroidDialog androidDialog = AndroidDialog.Create( "Confirmation","Are you sure you want to Exit?", "YES", "NO");
				androidDialog.ActionComplete += OnDialogClose;
			}

			// Every Escape that reaches this point, handled or not, starts the 0.5 s debounce.
			backButtonPressElapsed = backButtonDelay;
		}

		// ShowTransitionSceneLoading resets this timer; when it reaches beforeTransitionDelay, the
		// stored scene is loaded.
		if(beforeTransitionElapsed < beforeTransitionDelay) {
			beforeTransitionElapsed += Time.deltaTime;
			if(beforeTransitionElapsed >= beforeTransitionDelay) {
				LoadSceneFromTransitionDelay();
			}
		}
	}

	private void OnDialogClose(AndroidDialogResult e)
	{
		switch(e)
		{
		case AndroidDialogResult.YES:
			Application.Quit();
			break;
			
		case AndroidDialogResult.NO:
			break;
		}
	}

	public void ForceShowStaticSceneLoading() {
		loadingGO.SetActive(true);
	}

	private void OnTap(TapGesture gesture) {
	}

	/// <summary>
	/// Registers tf as a new prefab pool with preload instances inside the existing PoolManager
	/// pool named spawnName.
	/// </summary>
	public void PoolObject (Transform tf, string spawnName, int preload) {
		PrefabPool poolMemberPool = new PrefabPool(tf);
		poolMemberPool.preloadAmount = preload;
		PoolManager.Pools[spawnName].CreatePrefabPool(poolMemberPool);
	}

	public void ShowTransitionSceneLoading(string scene, float delay = 0) {
		ForceShowStaticSceneLoading();
		TransitionManager.Instance.ShowBelviriaLoadingPage();
		beforeTransitionDelay = delay;
		beforeTransitionElapsed = 0;
		currentLoadedStage = scene;

		// With delay 0 the elapsed time is set equal to the delay, so Update's timer stays idle
		// and the load starts at once. Otherwise waitingMode keeps OnGUI from hiding the overlay
		// during the wait, for example the 1 s before the world map loads.
		if(delay == 0) {
			beforeTransitionElapsed = beforeTransitionDelay;
			TransitionManager.Instance.LoadScene(scene, false);
		} else {
			waitingMode = true;
			beforeTransitionElapsed = 0;
		}		
	}

	// Resources function
	void MemoryItem() {
		// Debug counts of loaded objects by type, drawn only when showMemoryItems is set.
		GUILayout.Label(
				"All " + 
				UnityEngine.Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object)).Length);
			GUILayout.Label(
				"Textures " + 
				UnityEngine.Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Texture)).Length);
			GUILayout.Label(
				"AudioClips " + 
				UnityEngine.Resources.FindObjectsOfTypeAll(typeof(UnityEngine.AudioClip)).Length);
			GUILayout.Label(
				"Meshes " + 
				UnityEngine.Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Mesh)).Length);
			GUILayout.Label(
				"Materials " + 
				UnityEngine.Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Material)).Length);
			GUILayout.Label(
				"GameObjects " + 
				UnityEngine.Resources.FindObjectsOfTypeAll(typeof(UnityEngine.GameObject)).Length);
			GUILayout.Label(
				"Components " + 
				UnityEngine.Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Component)).Length);
	}

	protected virtual void OnGUI () {
		if(showMemoryItems) {
			MemoryItem();
		}
		
		if(Application.isLoadingLevel) {			
			if(loadingGO != null) {
			}
		} else if(loadingGO != null) {
			// The overlay is hidden, with a fade-out, on the first GUI pass where no level is
			// loading and no delayed load is waiting.
			if(loadingGO.activeSelf && !waitingMode) {
				TransitionManager.Instance.GenerateBelviriaFadeOut(false);
				loadingGO.SetActive(false);
			}
		}
	}
}
