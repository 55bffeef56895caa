/*
 * Runs the paged how-to-play screen. Show resets it to the first page and fades the panel in.
 * Arrows or horizontal swipes step between pages, and each step tweens the container sideways and
 * then deactivates the other pages. Closing leads back to the menu by going back or by closing,
 * depending on whether credits were asked for.
 */
using UnityEngine;
using DG.Tweening;

public class BelviriaHowToController : MonoBehaviour {

	public static BelviriaHowToController core;

	private int maxIndex = 3;

	public UIPanel rootPanel;
	public UILabel countLabel;
	public GameObject container;
	public GameObject leftArrow;
	public GameObject rightArrow;
	public GameObject creditBtn;
	public BelviriaHowToPlayItem[] items;

	private int curIndex;
	private BelviriaHowToPlayItem curItem;
	private bool animating;
	private float showDelay = 0.3f;
	private float showElapsed = 0;
	private bool closeBG = true;
	public bool IsShowing = false;
	private float startDragX;
	private bool enableScroll;


	/// <summary>
	/// Fade-in: alpha rises from 0 to 1 over 0.3 seconds after Show resets showElapsed.
	/// </summary>
	void Update()
	{
		if(showElapsed < showDelay){
			showElapsed += Time.deltaTime;
			rootPanel.alpha = (showElapsed / showDelay);
			if(showElapsed >= showDelay){
				rootPanel.alpha = 1;
			}
		}
	}
	public void NextIndex()
	{
		if(curIndex == maxIndex-1)
			return;

		// AnimComplete clears animating when the tween ends, which blocks overlapping steps.
		if(animating){ return; }

		animating = true;
		curIndex +=1;

		SetIndex();

		BelviriaResource.instance.PlayHoverSound();	
	}

	private void AnimComplete()
	{
		for(int i = 0, len = items.Length ; i < len ; ++i){
			if(curIndex!=i){
				NGUITools.SetActive(items[i].gameObject,false);
			}
		}
		animating = false;
	}

	public void PrevIndex()
	{
		if(curIndex == 0) 
			return;

		if(animating){ return; }

		animating = true;
		curIndex -=1;
		

		SetIndex();
		BelviriaResource.instance.PlayHoverSound();
	}

	public void JumpToIndex(int index)
	{
		if(curIndex == index) 
			return;
	}

	public void SetIndex()
	{
		curItem = items[curIndex];
		NGUITools.SetActive(items[curIndex].gameObject,true);

		//setLabel
		countLabel.text = (curIndex+1)+"/"+maxIndex;

		// Pages sit 31.6 world units apart, so index 1 moves the container to x = -31.6.
		float newPosX = curIndex * -31.6f;

		//tween positon
		if(container.transform.position.x != newPosX){
			container.transform.DOMoveX(newPosX, 0.5f).SetEase(Ease.OutQuint).OnComplete(AnimComplete);
		}
		
		
	}

	public void SetDefault()
	{
		curIndex = 0;
		SetIndex();
	}

	public void Show()
	{
		// The page count follows the items array, so the label reads, for example, 1/3.
		maxIndex = items.Length;
		IsShowing = true;
		closeBG = true;
		Vector3 newPos = container.transform.position;
		newPos.x = 0;
		container.transform.position = newPos;
		SetDefault();
		NGUITools.SetActive(gameObject,true);
		rootPanel.alpha = 0;
		showElapsed = 0;
		// The credits button is hidden while gameplay is running.
		if(BelviriaGamePlay.instance!=null){
			NGUITools.SetActive(creditBtn,false);
		}else{
			NGUITools.SetActive(creditBtn,true);
		}
		BelviriaServiceAnalytic.core.Log("Open_HowToPlay");
	}

	public void OnBack()
	{
		NGUITools.SetActive(gameObject,false);
		// When closeBG is false, which OnCredits sets, OnClose is called instead of OnBack; the
		// flag is then reset to true.
		if(closeBG){
			BelviriaMenuController.core.OnBack();
		}else{
			BelviriaMenuController.core.OnClose();
		}
		closeBG = true;
		IsShowing=false;
	}

	public void OnCredits()
	{
		closeBG = false;
		OnBack();
		BelviriaCreditsController.core.Show();
		BelviriaResource.instance.PlayOKSound();
	}

	private void OnFingerDown(FingerDownEvent evt){


		if(evt.Selection != null){

			Debug.Log(evt.Selection.name);
			if(evt.Selection.name=="howToBG"){
				startDragX = evt.Position.x;
				enableScroll = true;
			}
		}
	}

	private void OnFingerMove(FingerMotionEvent evt){
	}

	private void OnFingerUp(FingerUpEvent evt){

		if(evt.Selection != null){
			if(enableScroll){
				enableScroll = false;
				float distance = evt.Position.x - startDragX;
				distance = (distance>0)? distance : - distance;
				// Swipes under 25 pixels are ignored; a right swipe goes back and a left swipe
				// goes forward. Example: a finger moving from 100 to 160 covers 60, so the
				// previous page is shown.
				if(distance >=25){
					if(evt.Position.x > startDragX){
						PrevIndex();
					}else{
						NextIndex();
					}
				}
			}
		}
	}
	
}
