/*
 * Drives the end-of-stage results panel. Show fills each result row from the stage figures and
 * halves the gold and drops the bonus on failure. It then credits and saves that gold, hides every
 * row and makes the panel active at zero alpha. Update fades the panel in over showDelay and
 * starts each caption and value row with a staggered delay. Row callbacks chain onward: the TIME
 * row starts the bobbing new-record label and the last row reveals the OK button. OnResultOK
 * records the outcome, tears down gameplay and loads either the world map or, after clearing level
 * 16, the epilogue with achievements and saved lap data.
 */
using UnityEngine;
using System;

public class BelviriaResultController : MonoBehaviour {
	public const bool CLEAR = true;
	public const bool FAILED = false;

	public UIPanel rootPanel;
	public UISprite resultBG;
	public GameObject shareCont;
	public UILabel resultLabel, newRecordLabel;

	/// <summary>
	/// Parallel arrays: index i of allTextLabel is the caption for index i of allTextResult. Both
	/// loops are sized by allTextResult, so allTextLabel must be at least as long.
	/// </summary>
	public BelviriaResultList[] allTextLabel;
	public BelviriaResultList[] allTextResult;

	/// <summary>
	/// Panel fade-in length in seconds and the time spent so far; Show resets showElapsed to 0 to
	/// restart the fade.
	/// </summary>
	private float showDelay = 0.5f, showElapsed;
	private bool IsShowing = false;
	
	public static BelviriaResultController core = null;
	public BelviriaResultList button;

	public static bool fromMe = false;

	public GameObject shareBtn;
	public GameObject shareText;

	void Start() {
	}

	bool stageProgress;

	bool showNewInd;
	float showNewIndElapsed;
	float startYpos = 0;
	bool newRecord = false;

	/// <summary>
	/// The fade runs only while IsShowing is false. When it completes, row i of both arrays starts
	/// after i*0.2 s, so with four rows the last one starts 0.6 s after the panel is fully visible.
	/// </summary>
	void Update() {
		if(!IsShowing) {
			if(showElapsed < showDelay) {
				showElapsed += Time.deltaTime;
				rootPanel.alpha = showElapsed/showDelay;
				if(showElapsed >= showDelay) {
					rootPanel.alpha = 1;
					IsShowing = true;
					int count = allTextResult.Length;
					for(int i=0; i<count; i++) {
						allTextLabel[i].Show(i*0.2f);
						allTextResult[i].Show(i*0.2f);
					}
				}
			}
		}
		// The new-record label bobs around startYpos on a sine wave at 7 radians per second with
		// 0.15 units of amplitude, so one full cycle takes about 0.9 s.
		if(showNewInd) {
			showNewIndElapsed += Time.deltaTime * 7f;
			float yPost = startYpos + (Mathf.Sin(showNewIndElapsed) * 0.15f);
			Vector3 pos = newRecordLabel.transform.position;
			pos.y = yPost;
			newRecordLabel.transform.position = pos;
		}
	}

	public void Hide() {
		rootPanel.alpha = 0f;
		NGUITools.SetActive(this.gameObject, false);
		NGUITools.SetActive(newRecordLabel.gameObject, false);
	}

	public void Show(bool progress, int _difficulty, string lapTime, string lapTimeString, int killCount, int flinchCount, int gold, int bonusGold) {
		// _difficulty 1 maps to Hard, 2 to Nightmare, and any other value to Normal.
		string difficultyName = string.Empty;
		if(_difficulty == 1)
			difficultyName = "Hard";
		else if(_difficulty == 2)
			difficultyName = "Nightmare";
		else 
			difficultyName = "Normal";
		
		stageProgress = progress;

		int count = allTextResult.Length;

		if(progress) {
			resultLabel.text = "Stage Clear";
			int lastLapTime = BelviriaWorldMap.lastSelectedLapTime;
			// lapTimeString must be integer text, or int.Parse throws before any row is filled. A
			// smaller value than the stored one, or a stored value of 0, marks a new record.
			int curLapTime = int.Parse(lapTimeString);
			if(curLapTime < lastLapTime || lastLapTime == 0) {
				BelviriaGameData.curLastLapTime = lapTime;
				newRecord = true;
			}
		}
		else {
			resultLabel.text = "Stage Failed";
			// On failure the reward is halved with truncation, so 45 gold becomes 22, and the
			// bonus is set to zero.
			gold = (int)(gold*0.5f);
			bonusGold = 0;
		}

		for(int i=0; i<count; i++) {
			if(allTextResult[i].mode == BelviriaResultList.ResultMode.DIFFICULTY) { 
				allTextResult[i].SetText(difficultyName);
			}
			else if(allTextResult[i].mode == BelviriaResultList.ResultMode.FLINCH) { 
				allTextResult[i].SetText(flinchCount.ToString());
			}
			else if(allTextResult[i].mode == BelviriaResultList.ResultMode.KILL) { 
				allTextResult[i].SetText(killCount.ToString());
			}
			else if(allTextResult[i].mode == BelviriaResultList.ResultMode.GOLD) { 
				allTextResult[i].SetText(gold.ToString());
			}
			else if(allTextResult[i].mode == BelviriaResultList.ResultMode.BONUS_GOLD) { 
				allTextResult[i].SetText(bonusGold.ToString());
			}
			else if(allTextResult[i].mode == BelviriaResultList.ResultMode.TIME) { 
				allTextResult[i].SetText(lapTime);
				// Each row holds a single callback, so if TIME is the last row, the ShowOkButton
				// callback set below replaces this one.
				allTextResult[i].SetCallback(CheckNewRecord);
			}
			// Every row starts at alpha 0 and is animated in only by Update once the panel fade
			// finishes.
			allTextLabel[i].Hide();
			allTextResult[i].Hide();
		}
		// Requires allTextResult to be non-empty; the last row finishing its slide reveals the OK
		// button.
		allTextResult[count-1].SetCallback(ShowOkButton);

		IsShowing = false;
		showElapsed = 0;
		NGUITools.SetActive(button.gameObject, false);
		rootPanel.alpha = 0;
		NGUITools.SetActive(this.gameObject, true);


		// Gold is credited and saved as soon as the panel is shown, before the player presses OK.
		BelviriaUserData.core.userGold += gold + bonusGold;
		BelviriaUserData.core.SaveData();
	}

	/// <summary>
	/// Runs when the TIME row finishes sliding in. Clearing newRecord starts the indicator only
	/// once per record. The label's first-seen y is cached in startYpos as the bobbing centre, with
	/// 0 meaning not yet cached.
	/// </summary>
	void CheckNewRecord() {		
		if(!newRecord)
			return;

		newRecord = false;
		NGUITools.SetActive(newRecordLabel.gameObject, true);
		showNewIndElapsed = 0f;
		showNewInd = true;

		Vector3 pos = newRecordLabel.transform.position;
		if(startYpos == 0)
			startYpos = pos.y;
		pos.y = startYpos;
		newRecordLabel.transform.position = pos;		
	}

	public void ShowOkButton() {
		NGUITools.SetActive(button.gameObject, true);
	}

	public void OnFBShare() {
		BelviriaResource.instance.PlayHoverSound();
		BelviriaServiceSocialNetwork.core.ShareScreehshot();
	}

	public void OnTwitterShare() {
		BelviriaResource.instance.PlayHoverSound();
		BelviriaServiceSocialNetwork.core.ShareScreehshot();
	}

	public void OnScreenshotShare() {
		BelviriaServiceSocialNetwork.core.ShareScreehshot();
	}

	public void OnResultOK() {
		BelviriaResource.instance.PlaySelectSound();	

		BelviriaUserData.core.userFinishTheLevel = stageProgress;

		Hide();
		BelviriaGamePlay.instance.Destroy();

		// Static flag set before the scene change and not cleared here.
		fromMe = true;

		// A failed stage or any level other than 16 returns to the world map after a 1 s delay;
		// only clearing level 16 takes the ending path.
		if(BelviriaGameData.curMapLevel != BelviriaGameData.MAX_STAGE || !BelviriaUserData.core.userFinishTheLevel) { 
			BelviriaRootController.instance.ShowTransitionSceneLoading("BelviriaWorldMap", 1.0f);
		}
		else {
			BelviriaAchievementController.core.CheckAchievement("defeatAz" + BelviriaGameData.curMapDifficulty, "Defeat");

			BelviriaServiceAnalytic.core.Log("Game_DefeatAz");

			if(BelviriaGameData.curMapDifficulty == 0) {
				BelviriaServiceCenterNative.core.ReportAchievement("YOUR_ACHIEVEMENT_ID_DEFEAT_NORMAL");
			} else if(BelviriaGameData.curMapDifficulty == 1) {
				BelviriaServiceCenterNative.core.ReportAchievement("YOUR_ACHIEVEMENT_ID_DEFEAT_HARD");
			} else if(BelviriaGameData.curMapDifficulty == 2) {
				BelviriaServiceCenterNative.core.ReportAchievement("YOUR_ACHIEVEMENT_ID_DEFEAT_NIGHTMARE");
			}

			BelviriaGameData.showEpilogue = true;

			BelviriaUserData.core.gameFinish = true;

			Debug.Log("Open Epilogue !!");
			// With no delay the epilogue load starts immediately, and SaveLastMapData runs
			// afterwards in the same call.
			BelviriaRootController.instance.ShowTransitionSceneLoading("BelviriaPrologue");

			SaveLastMapData();
		}

		// Runs after either branch, only when in-game ads are on and no purchase has been made.
		if(BelviriaGameData.InGameAds) {
			if(!BelviriaUserData.core.AlreadyBuyIAP()) {
				BelviriaServiceAds.core.HideBannerAds();
				BelviriaServiceAds.core.ShowIntersitial();
			}
		}
	}

	/// <summary>
	/// Lap times are stored per difficulty as '_'-separated 'level-time' entries. When none exist,
	/// sixteen entries from 1-00:00:00 to 16-00:00:00 are built. The final entry is then replaced
	/// by the current level and its last lap time, and the rejoined string is saved.
	/// </summary>
	void SaveLastMapData() {
		string lapTimeData = string.Empty;

		string storedLapTimes = PlayerPrefs.GetString("ma18eyuhqeo" + BelviriaGameData.curMapDifficulty);

		if(storedLapTimes == null || storedLapTimes == string.Empty) {
			storedLapTimes = string.Empty;
			for(int i=0; i<BelviriaGameData.MAX_STAGE; i++) {
				storedLapTimes += ((i+1) + "-00:00:00_");
			}
			// Strips the trailing underscore the loop leaves behind.
			storedLapTimes = storedLapTimes.Substring(0, storedLapTimes.Length-1);
		}

		string[] lapTimeDataArray = storedLapTimes.Split('_');
		int count = lapTimeDataArray.Length;
		if(count > 0) {
			lapTimeDataArray[count-1] = BelviriaGameData.curMapLevel + "-" + BelviriaGameData.curLastLapTime;
		}

		for(int i=0; i<count; i++)
			lapTimeData += (lapTimeDataArray[i] + "_");
		lapTimeData = lapTimeData.Substring(0, lapTimeData.Length-1);

		BelviriaUserData.core.SaveMapLapTime(BelviriaGameData.curMapDifficulty, lapTimeData);
	}
}
