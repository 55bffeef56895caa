/*
 * Shows a free-gold button only when a rewarded video is available and the player is neither in
 * the main menu nor in gameplay. GetFreeGold plays the video with ObtainFreeGold as its callback.
 * ObtainFreeGold adds the gold, saves the data, announces the reward in a dialog and hides the
 * button.
 */
using UnityEngine;

public class BelviriaFreeGold : MonoBehaviour {

	private int[] bonusGolds = { 150, 170, 190, 220, 250, 270, 300}; 
	public GameObject button;
	public void CheckFreeGold(){
		if (BelviriaServiceVideoAds.core.IsVideoAvailable() && !BelviriaMainMenu.IsInMainMenu && !BelviriaGameData.IsInGamePlay) {
			if(!button.activeSelf)
				NGUITools.SetActive(button, true);
		} else {
			if(button.activeSelf)
				NGUITools.SetActive(button, false);
		}
	}

	public void EnableFreeGoldButton(string m){
		NGUITools.SetActive(button, true);
	}

	public void DisableFreeGoldButton(string m){
		NGUITools.SetActive(button, false);
	}
	
	public void GetFreeGold()
	{
		if (BelviriaGameData.showLogs) Debug.Log("Free Gold Button Triggered!");
		BelviriaResource.instance.PlayOKSound();
		BelviriaServiceVideoAds.core.PlayVideo(true, ObtainFreeGold, "BelviriaWorldMap");
        BelviriaServiceAnalytic.core.Log("UnityAds_FreeGoldVideo_Triggered");
    }
	
	public void ObtainFreeGold(int value)
	{
		// A value of zero picks a random entry from bonusGolds. The integer Random.Range excludes
		// its upper bound, so the index falls in 0–6.
		if (value == 0) {
			value = bonusGolds [Random.Range (0, bonusGolds.Length)];
		}
		if (BelviriaGameData.showLogs) Debug.Log("Free Gold Succesfully Obtained! : " + value);
		
		BelviriaUserData.core.userGold += value;
        BelviriaServiceAnalytic.core.Log("UnityAds_FreeGoldVideo_Success");
        BelviriaUserData.core.SaveUserData();
        BelviriaResource.instance.PlayBuyThings();

		BelviriaDialogController.core.AddDialog(2, "Congratulations!", 
			"Free " + value + " Golds has been added into your Inventory.", 1, null, null);
		
		DisableFreeGoldButton(string.Empty);
	}
}
