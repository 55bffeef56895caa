/*
 * The credits page on the game panel's creditPanel. Show opens it over the current screen (the
 * title, through its credits button or the how-to page's, or the prologue scene once the epilogue
 * has faded out) and fades it in. The title ignores taps while IsInMe is set. OnBack (the page's
 * back button, or Escape through the root controller) closes it; after the epilogue it is what
 * leaves the prologue scene for the world map, otherwise the screen under it is simply back.
 */
using UnityEngine;

public class BelviriaCreditsController : MonoBehaviour {

	public static BelviriaCreditsController core;
	public static bool IsInMe = false;

	public UIPanel rootPanel;

	private float showDelay = 0.3f;
	private float showElapsed = 0;

	void Update()
	{
		if(!IsInMe)
			return;

		if(showElapsed < showDelay){
			showElapsed += Time.deltaTime;
			rootPanel.alpha = (showElapsed / showDelay);
			if(showElapsed >= showDelay){
				rootPanel.alpha = 1;
			}
		}
	}

	public void Show()
	{
		IsInMe = true;
		NGUITools.SetActive(gameObject,true);
		rootPanel.alpha = 0;
		showElapsed = 0;
	}

	/// <summary>
	/// After the epilogue (the prologue scene playing it) the world map is loaded, as the prologue
	/// controller does after the prologue.
	/// </summary>
	public void OnBack()
	{
		if(!IsInMe)
			return;

		IsInMe = false;
		NGUITools.SetActive(gameObject,false);
		BelviriaResource.instance.PlayCancelSound();

		if(BelviriaGameData.showEpilogue && Application.loadedLevelName == "BelviriaPrologue"){
			BelviriaRootController.instance.ShowTransitionSceneLoading("BelviriaWorldMap", 0f);
		}
	}
}
