/*
 * The credits page on the game panel's creditPanel. Show opens it over the current screen (the
 * title, through the how-to page's credits button, or the prologue scene once the epilogue has
 * faded out), fades it in and scrolls the credits text up. The title ignores taps while IsInMe is
 * set, so the gesture target is left alone. OnBack (the page's back button, or Escape through the
 * root controller) closes it; after the epilogue it is what leaves the prologue scene for the world
 * map, otherwise the screen under it is simply back.
 */
using UnityEngine;

public class BelviriaCreditsController : MonoBehaviour {

	public static BelviriaCreditsController core;
	public static bool IsInMe = false;

	public UIPanel rootPanel;
	/// <summary>Holds the credits text; moved up by scrollSpeed until it has risen scrollHeight.</summary>
	public GameObject creditsContainer;
	public float scrollSpeed = 20f;
	public float scrollHeight = 0f;

	private float showDelay = 0.3f;
	private float showElapsed = 0;
	private float scrolled;
	private Vector3 containerStartPos;
	private bool startPosSaved;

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

		if(creditsContainer != null && scrolled < scrollHeight){
			scrolled += scrollSpeed * Time.deltaTime;
			if(scrolled > scrollHeight){
				scrolled = scrollHeight;
			}
			Vector3 pos = containerStartPos;
			pos.y += scrolled;
			creditsContainer.transform.localPosition = pos;
		}
	}

	public void Show()
	{
		IsInMe = true;
		ResetScroll();
		NGUITools.SetActive(gameObject,true);
		rootPanel.alpha = 0;
		showElapsed = 0;
		BelviriaServiceAnalytic.core.Log("Open_Credits");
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
		ResetScroll();
		NGUITools.SetActive(gameObject,false);
		BelviriaResource.instance.PlayCancelSound();

		if(BelviriaGameData.showEpilogue && Application.loadedLevelName == "BelviriaPrologue"){
			BelviriaRootController.instance.ShowTransitionSceneLoading("BelviriaWorldMap", 0f);
		}
	}

	private void ResetScroll()
	{
		scrolled = 0;
		if(creditsContainer == null)
			return;

		if(!startPosSaved){
			containerStartPos = creditsContainer.transform.localPosition;
			startPosSaved = true;
		}
		creditsContainer.transform.localPosition = containerStartPos;
	}
}
