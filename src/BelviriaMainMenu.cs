/*
 * Runs the main menu. A touch prompt blinks until the background is tapped; then the menu buttons
 * fade in one after another while the button frame fills. OnTap routes each tap by the tapped
 * object's name to a new game, continue, help, options, leaderboard, an external page or sharing.
 * A new game resets user data, can download mod data in a coroutine, and then loads the prologue
 * or the world map. Update advances every timer with Time.deltaTime, and the touchingScreen flag
 * switches it from the prompt phase to the button phase.
 */
using UnityEngine;
using System.Collections;

public class BelviriaMainMenu : BelviriaMonoBehaviour {

	/// <summary>
	/// Seconds each menu button takes to fade from transparent to opaque. An nElapsed entry must
	/// equal this value exactly before the cascade can start that button.
	/// </summary>
	private const float nDelay = 0.35f;
	
	public UISprite buttonFrame;
	public UILabel newGameButton;
	public UILabel continueButton;
	public UILabel howToButton;
	public UILabel optionsButton;
	public UILabel creditsButton;
	public UIPanel howToPanel;
	public UILabel touchieBtn;
	public GameObject MMButton;
	public GameObject shareBtn;
	
	private Vector3 MMCharaStopPos = new Vector3(0f, -23f, 0f);
	private Vector3 MMCharaStartPos = new Vector3(0f, 21f, 0f);
	private Vector3 MMCharaUpdatePos = new Vector3(0f, 0f, 0f);
	private float timeToComplete = 20f;
	private float charaDistance = 24f;
	
	private float titleAddScale = 0.05f;
	private Vector3 titleUpdateScale = Vector3.one;
	
	private Color titleColor = new Color(1f,1f,1f,0f);
	private float timeToAlphaFinish = 2f;
	
	private float blinkElapsed;
	private float blinkDelay = 0.15f;
	
	private float showElapsed;
	private float showDelay = 0.5f;
	
	private float mmElapsed;
	private bool touchingScreen;
	
	/// <summary>
	/// Per-button fade timers, indexed like animatedButtons. Only entry 0 starts at zero; the
	/// others start at nDelay and stay idle until the button before them triggers them.
	/// </summary>
	private float[] nElapsed = new float[] {0f, 0.35f, 0.35f, 0.35f, 0.35f, 0.35f};
	private UILabel[] animatedButtons;
	
	private float buttonFrameElapsed;
	private float buttonFrameDelay = 0.30f;
	
	/// <summary>
	/// Set in Start from whether the save key exists. When false, the Continue button is drawn grey
	/// and taps on it are ignored.
	/// </summary>
	private bool continueEnabled;
	
	private bool openingLeaderBoard;
	private float leaderboardDialogElapsed;
	private float leaderboardDialogDelay = 3f;
	
	private float enableBackButtonElapsed;
	private float enableBackButtonDelay = 1f;
	
	/// <summary>
	/// True while this menu is active; cleared when the player leaves through Continue or a new
	/// game.
	/// </summary>
	public static bool IsInMainMenu = false;
	
	void Awake () {
		// Banner ads appear only when ads are enabled and the in-app purchase hasn't been bought.
		// Each HideBannerAds call in OnTap uses the same check.
		if (BelviriaGameData.InGameAds && !BelviriaUserData.core.AlreadyBuyIAP ()) {
			BelviriaServiceAds.core.ShowBannerAds (true);
		}
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start ();
		
		BelviriaGameData.showEpilogue = false;
		BelviriaPrologueController.fromMe = false;
		// Menu music starts only when BelviriaWorldMap.fromMe is false; otherwise this method
		// starts no track.
		if (BelviriaWorldMap.fromMe == false) {
			BelviriaResource.instance.PlayBGM ("Kitaria Force Bender - Far East Village");		
		}
		
		// Sends gesture messages to this object so that its OnTap receives taps.
		BelviriaFingerGesture.instance.ReInsertScreenRaycastGesture (null);
		BelviriaFingerGesture.instance.ChangeGestureMessageTarget (gameObject);
		
		// Starting the blink timer at its end leaves the blink phase idle, so the prompt begins
		// with the fade phase, because showElapsed starts at zero.
		blinkElapsed = blinkDelay;
		ManipulateAllText ();
		animatedButtons = new UILabel [] {newGameButton, continueButton, howToButton, optionsButton, creditsButton};
		// Continue is enabled only when this PlayerPrefs key exists. New Game checks the same key
		// to decide whether to ask before erasing.
		if (PlayerPrefs.HasKey ("qs87172heuwh")) {
			continueEnabled = true;
		} else {
			continueEnabled = false;
		}
		
		IsInMainMenu = true;
		enableBackButtonElapsed = 0f;
	}
	
	public void ManipulateAllText () {
		newGameButton.text = HinolanguageMgr.GetText ("newgame", 0);
		continueButton.text = HinolanguageMgr.GetText ("continue", 0);
		howToButton.text = HinolanguageMgr.GetText ("howto", 0);
		creditsButton.text = HinolanguageMgr.GetText ("credits", 0);
		optionsButton.text = HinolanguageMgr.GetText ("options", 0);
		touchieBtn.text = HinolanguageMgr.GetText ("touchie", 0);
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();
		
		// One second after the menu starts, the back button is enabled once; after that the timer
		// stops advancing.
		if (enableBackButtonElapsed < enableBackButtonDelay) {
			enableBackButtonElapsed += Time.deltaTime;
			
			if (enableBackButtonElapsed >= enableBackButtonDelay) {
				BelviriaGameData.enableBackButton = true;
			}
		}
		
		// The prompt phase alternates a fade and a blink that hand over by resetting each other's
		// timer. The fade sets alpha to 1 - t/0.5 (0.5 at t = 0.25s), then snaps to 0.4 and starts
		// the blink. The blink raises alpha from 0.4 to 1 over 0.15s and then restarts the fade.
		if (!touchingScreen) {
			if (showElapsed < showDelay) {
				showElapsed += Time.deltaTime;
				touchieBtn.color = new Color(1f,1f,1f, (0.6f - showElapsed/showDelay) + 0.4f);
				if (showElapsed >= showDelay) {
					blinkElapsed = 0f;
					touchieBtn.color = new Color(1f, 1f ,1f , 0.4f);
				}
			}
			
			if (blinkElapsed < blinkDelay) {
				blinkElapsed += Time.deltaTime;
				touchieBtn.color = new Color(1f, 1f ,1f , 0.4f + ((blinkElapsed/blinkDelay)*0.6f));
				if (blinkElapsed >= blinkDelay) {
					showElapsed = 0f;
					touchieBtn.color = new Color(1f, 1f, 1f, 1f);
				}
			}
		} else {
			// Cascade: each running button fades in over nDelay. Once a button has run for 0.07s,
			// it starts the next one, but only if that button's timer still equals nDelay exactly,
			// as the initial values do. Each button therefore starts at least 0.07s after the one
			// before it, so the fifth starts at least 0.28s after the first.
			int iLen = animatedButtons.Length;
			float disabled = 0.64f;
			for (int i = 0; i < iLen; i++) {
				if (nElapsed[i] < nDelay) {
					nElapsed[i] += Time.deltaTime;
					// Index 1 is the Continue button, which is tinted grey (0.64) when there is no
					// save.
					if (i == 1) {
						if (!continueEnabled) {
							animatedButtons[i].color = new Color(disabled,disabled,disabled, (nElapsed[i]/nDelay));
						} else {
							animatedButtons[i].color = new Color(1f, 1f, 1f, (nElapsed[i]/nDelay));
						}
					} else {
						animatedButtons[i].color = new Color(1f,1f,1f, (nElapsed[i]/nDelay));
					}
					
					if (nElapsed[i] >= 0.07f) {
						if (i != iLen-1) {
							if (nElapsed[i+1] == nDelay) {
								nElapsed[i+1] = 0f;	
							}
						}
					}
					
					if (nElapsed[i] >= nDelay) {
						if (i == 1) {
							if (!continueEnabled) {
								animatedButtons[i].color = new Color(disabled,disabled,disabled, 1f);
							} else {
								animatedButtons[i].color = new Color(1f,1f,1f, 1f);
							}
						} else {
							animatedButtons[i].color = new Color(1f,1f,1f, 1f);
						}
					}
				}
			}
			
			// The frame fills linearly from 0 to 1 over 0.3s; for example, 0.5 at 0.15s. It is
			// snapped to 1 when the timer ends.
			if (buttonFrameElapsed < buttonFrameDelay) {
				buttonFrameElapsed += Time.deltaTime;
				buttonFrame.fillAmount = (buttonFrameElapsed/buttonFrameDelay) * 1f;
				if (buttonFrameElapsed >= buttonFrameDelay) {
					buttonFrame.fillAmount = 1f;
				}
			}
		}
		
		// Three seconds after a leaderboard request, all dialogs are removed and the flag is
		// dropped.
		if (openingLeaderBoard) {
			if (leaderboardDialogElapsed < leaderboardDialogDelay) {
				leaderboardDialogElapsed += Time.deltaTime;
				if (leaderboardDialogElapsed >= leaderboardDialogDelay) {
					leaderboardDialogElapsed = 0f;
					openingLeaderBoard = false;
					BelviriaDialogController.core.RemoveAllDialog();
				}
			}
		}
	}
	
	protected override void OnTap (TapGesture gesture) {
		// Taps are ignored while the credits screen or any dialog is open, so the menu behind them
		// does not react.
		if (BelviriaCreditsController.IsInMe == true) {
			return;
		}
		
		if (BelviriaDialogController.core.GetDialogLength () != 0) {	
			return;
		}
		
		if (gesture.Selection != null) {
			if (BelviriaGameData.showLogs)
				Debug.Log (gesture.Selection.name);
			// The first tap on the background switches to the button phase. Disabling its collider
			// stops it from being hit again, and setting the buttons to zero alpha lets the
			// cascade in Update fade them in.
			if (gesture.Selection.name == "MMBG") {
				if (touchingScreen == false) {
					BelviriaResource.instance.PlaySelectSound();
					gesture.Selection.gameObject.GetComponent<Collider>().enabled = false;
					touchingScreen = true;
					
					NGUITools.SetActive (touchieBtn.gameObject, false);
					MMButton.SetActive (true);
					buttonFrame.color = new Color (1f, 1f, 1f, 1f);
					newGameButton.color = new Color (1f, 1f, 1f, 0f);
					continueButton.color = new Color (1f, 1f, 1f, 0f);
					howToButton.color = new Color (1f, 1f, 1f, 0f);
					optionsButton.color = new Color (1f, 1f, 1f, 0f);
					creditsButton.color = new Color (1f, 1f, 1f, 0f);
				}
			}
			
			if (gesture.Selection.name == "NewGame") {
				if (BelviriaGameData.InGameAds && !BelviriaUserData.core.AlreadyBuyIAP ()) {
					BelviriaServiceAds.core.HideBannerAds ();
				}
				
				// If save data exists, ResetConfirm is passed to a confirmation dialog as its
				// callback; without save data, the reset starts at once.
				if (PlayerPrefs.HasKey ("qs87172heuwh")) {
					BelviriaResource.instance.PlaySelectSound();
					BelviriaDialogController.core.AddDialog (2, "Confirmation", "Last Save Data Found, New Game will erase your previous data.\nDo you want to continue?", 2, ResetConfirm, null, "OK", "Cancel");
				} else {
					ResetConfirm ();
				}
			} else if (gesture.Selection.name == "Continue") {
				// A tap on a disabled Continue returns before any ads change or data loads.
				if (continueEnabled == false) {
					return;
				}
				
				if (BelviriaGameData.InGameAds && !BelviriaUserData.core.AlreadyBuyIAP ()) {
					BelviriaServiceAds.core.HideBannerAds ();
				}
				BelviriaUserData.core.LoadData ();
				BelviriaResource.instance.PlaySelectSound();
				BelviriaRootController.instance.ShowTransitionSceneLoading("BelviriaWorldMap", 0f);
				IsInMainMenu = false;
			} else if (gesture.Selection.name == "HowTo") {
				if (BelviriaGameData.InGameAds && !BelviriaUserData.core.AlreadyBuyIAP ()) {
					BelviriaServiceAds.core.HideBannerAds ();
				}
				BelviriaResource.instance.PlayHoverSound();
				BelviriaMenuController.core.ShowHowToPlay ();
			} else if (gesture.Selection.name == "Options") {
				if (BelviriaGameData.InGameAds && !BelviriaUserData.core.AlreadyBuyIAP ()) {
					BelviriaServiceAds.core.HideBannerAds ();
				}
				BelviriaMenuController.core.Show ();
			} else if (gesture.Selection.name == "Leaderboard") {
				if (BelviriaGameData.InGameAds && !BelviriaUserData.core.AlreadyBuyIAP ()) {
					BelviriaServiceAds.core.HideBannerAds ();
				}
				BelviriaResource.instance.PlayHoverSound();
				if (BelviriaGameData.useLeaderboard == false) {
					BelviriaDialogController.core.AddDialog (1, "Global Ranking", "Coming Soon!", 1, null, null, "OK", "Cancel");
				} else {
					// The flag starts the three-second timer in Update that later clears dialogs.
					openingLeaderBoard = true;
					leaderboardDialogElapsed = 0f;
					BelviriaServiceCenterNative.core.LoadLeaderBoard (string.Empty);	
				}
			} else if (gesture.Selection.name == "facebookBtn") {
				BelviriaResource.instance.PlayHoverSound();
				// Opens a fixed external page through Application.OpenURL.
				Application.OpenURL ("https://social.example/game-page");
			} else if (gesture.Selection.name == "shareBtn") {
				BelviriaResource.instance.PlayHoverSound();
				BelviriaServiceSocialNetwork.core.ShareImage ();
			}
		}
	}
	
	/// <summary>
	/// Returns early while the credits screen is open. Otherwise it erases user data and leaves the
	/// menu. With mods on, it shows a waiting dialog and LoadMod continues the flow; without mods,
	/// it goes straight to MoveToWorldMap.
	/// </summary>
	void ResetConfirm () {
		if (BelviriaCreditsController.IsInMe == true) {
			return;
		}
		
		BelviriaUserData.core.ResetData();
		BelviriaResource.instance.PlaySelectSound();
		IsInMainMenu = false;
		if (BelviriaGameData.modON) {
			BelviriaDialogController.core.AddDialog	(1, "Please Wait", "Fetching Custom Data...", 0, null, null, "OK", "Cancel");
			StartCoroutine (LoadMod ("https://mods.example/custom/mod.xml"));
		} else {
			MoveToWorldMap ();
		}
	}
	
	void MoveToWorldMap () {
		// Loads the prologue scene unless skipPrologue is set; only then does it load the world
		// map directly.
		if (BelviriaGameData.skipPrologue == false) {
			BelviriaRootController.instance.ShowTransitionSceneLoading ("BelviriaPrologue", 0f);
		} else {
			BelviriaRootController.instance.ShowTransitionSceneLoading ("BelviriaWorldMap", 0f);
		}
	}
	
	/// <summary>
	/// Yielding the WWW waits for the request, and the loop after it polls isDone for up to five
	/// more seconds. On success, LoadMODData runs. On failure or timeout, dialogs are still removed
	/// and the flow still reaches MoveToWorldMap, so the menu never waits on a failed download. The
	/// downloaded text is only logged here.
	/// </summary>
	IEnumerator LoadMod(string url)
    {
        // Start a download of the given URL
		WWW www = new WWW(url);
 
    // Wait for download to complete
	yield return www;
		
	float elapsedTime = 0f;
	while (!www.isDone) {
		elapsedTime += Time.deltaTime;
		if (elapsedTime >= 5f) {
			break;	
		}
		yield return null;
	}
		
	if (www.isDone && string.IsNullOrEmpty (www.error) == true) {
        Debug.Log("Load Success");
        Debug.Log(www.text); 
		BelviriaDialogController.core.RemoveAllDialog ();
		BelviriaUserData.core.LoadMODData();
		MoveToWorldMap ();
	} else {
		Debug.Log("Load Failed");
		BelviriaDialogController.core.RemoveAllDialog ();
		MoveToWorldMap ();
	}
 }
}
