/*
 * Points the static core reference of each UI controller at the component on its panel, then sets
 * up all menus. It also keeps this object and the background root alive across scene loads.
 */
using UnityEngine;
using DG.Tweening;

public class BelviriaGamePanel : MonoBehaviour {

	public GameObject panelBGRoot;
	public UIPanel cutscenePanel;
	public UIPanel dialogPanel;
	public UIPanel gamePanel;
	public UIPanel chatPanel;
	public UIPanel achievementPanel;
	public UIPanel resultPanel;
	public UIPanel iapPanel;
	public UIPanel creditPanel;
	public UIPanel howToPanel;

	void Start(){
		BelviriaCutscene.core = cutscenePanel.GetComponent<BelviriaCutscene>();
		BelviriaChatStory.core = chatPanel.GetComponent<BelviriaChatStory>();
		BelviriaDialogController.core = dialogPanel.GetComponent<BelviriaDialogController>();
		BelviriaMenuController.core = gamePanel.GetComponent<BelviriaMenuController>();
		BelviriaAchievementController.core = achievementPanel.GetComponent<BelviriaAchievementController>();
		BelviriaResultController.core = resultPanel.GetComponent<BelviriaResultController>();
		BelviriaCreditsController.core = creditPanel.GetComponent<BelviriaCreditsController>();
		BelviriaIAPController.core = iapPanel.GetComponent<BelviriaIAPController>();
		BelviriaHowToController.core = howToPanel.GetComponent<BelviriaHowToController>();

		// Called last, once all nine core references are set.
		BelviriaMenuController.core.InitAllMenu();

		// Both objects survive scene changes along with their child panels.
		DontDestroyOnLoad(this);
		DontDestroyOnLoad(panelBGRoot);
	}
}
