/*
 * Shows a popup the first time an achievement is unlocked. Unlocking marks the entry collected and
 * calls Show, which saves user and achievement data and starts a fade-in. Update then fades the
 * panel in over 0.3 seconds, holds it for 3, fades it out and deactivates the object. A new unlock
 * during the popup restarts it with the new name.
 */
using UnityEngine;

public class BelviriaAchievementController : MonoBehaviour {

	public const string COMBO = "Combo";
	public const string KILL = "Kill";
	public const string DEFEAT = "Defeat";
	public const string EQUIPMENT = "Equipment";
	public const string LEVEL = "Level";
	public const string CRITICAL = "Critical";
	
	public UIPanel rootPanel;
	
	public UISprite acvImage;
	public UILabel acvText;
	
	private BelviriaAchievementData curShowAchievement;
	
	private int curState = -1;
	
	private float showDelay = 0.3f;
	private float stayDelay = 3;
	private float showElapsed;
	private float stayElapsed;
	
	private bool isStaying;
	private bool isLeaving;
	private const int SHOWING=0,LEAVING=1;
	
	public static BelviriaAchievementController core;
	
	void Awake() {
		core = this;
	}
	
	void Update() {
		
		// The hold timer starts once the fade-in completes; when it expires, the shared fade timer
		// is reset for the fade-out.
		if(isStaying && stayElapsed < stayDelay) {
		
			stayElapsed += Time.deltaTime;
			
			if(stayElapsed >= stayDelay) {
				curState = LEAVING;
				showElapsed = 0;
			}
		}
		
		if(curState == SHOWING) {
			if(showElapsed < showDelay) {
				showElapsed += Time.deltaTime;
				// Alpha rises linearly; for example, 0.15 seconds in gives 0.5.
				rootPanel.alpha = showElapsed/showDelay;
			
				if(showElapsed >= showDelay) {
					rootPanel.alpha = 1;
					isStaying = true;
				}
			}
		}
		else if(curState == LEAVING) {
			if(showElapsed < showDelay) {
				showElapsed += Time.deltaTime;
				rootPanel.alpha = 1-(showElapsed/showDelay);
			
				if(showElapsed >= showDelay) {
					rootPanel.alpha = 0;
					Hide();
				}
			}
		}
	}
	
	public void CheckAchievement(string id, string category) {
		for(int i=0,length=BelviriaAchievementData.allAcvData.Count;i<length;i++) {
			BelviriaAchievementData data = BelviriaAchievementData.allAcvData[i];
		
			// Both category and id must match, and only the first match is used.
			if(data.type == category && data.id == id) {
				AddNewAchievement(data);
				break;
			}
		}
	}
	
	/// <summary>
	/// Looks up by id only and returns that entry's collected flag; ids not in the list count as
	/// not collected.
	/// </summary>
	public bool HasAchievement(BelviriaAchievementData acv) {
		for(int i=0,length=BelviriaAchievementData.allAcvData.Count;i<length;i++) {
			BelviriaAchievementData entry = BelviriaAchievementData.allAcvData[i];
			if(entry.id == acv.id) {
				return entry.collected;
			}
		}
		
		return false;
	}
	
	public void AddNewAchievement(string id) {
		// The id is expected to exist in the loaded list.
		BelviriaAchievementData acv = BelviriaAchievementData.GetAchievementData(id);
		
		if(HasAchievement(acv))
			return;
		
		curShowAchievement = acv;
		// Marking the entry collected before Show makes later calls for it return early, so it is
		// shown and saved only once.
		curShowAchievement.collected = true;
		Show();
	}
	
	public void AddNewAchievement(BelviriaAchievementData acv)
	{
		if(HasAchievement(acv))
			return;
		
		curShowAchievement = acv;
		curShowAchievement.collected = true;
		Show();		
	}
		
	public void Show () {		
		acvText.text = curShowAchievement.name;
		rootPanel.alpha = 0;
		showElapsed = 0;
		stayElapsed = 0;
		isStaying = false;
		curState = SHOWING;
		NGUITools.SetActive(gameObject,true);
		BelviriaUserData.core.SaveUserData();
		BelviriaUserData.core.SaveAchievementData();
	}
	
	public void Hide () {
		NGUITools.SetActive(gameObject,false);
	}
}
