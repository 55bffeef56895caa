/*
 * Drives the prologue scene. Update fades the current music out over two seconds, then shows the
 * skip button, starts the story music and loads the prologue or epilogue story with PrologueFinish
 * as its finish callback. When the story ends or Skip is pressed, a four-second fade-out hides the
 * skip button and then loads the world map, or shows the credits when the epilogue was played. The
 * static fromMe flag lets the world map choose its music afterwards.
 */
using UnityEngine;

public class BelviriaPrologueController : MonoBehaviour {

		public GameObject skipButton;

		/// <summary>
		/// Set in Start; BelviriaWorldMap reads it and clears it.
		/// </summary>
		public static bool fromMe = false;
		public static BelviriaPrologueController core;
		
		public GameObject storyPanel;
		private float startProDelay = 2f;
		private float startProElapsed = 0f;
		private bool startPrologue = false;
	
		private string song = "KFB - Story";

		private bool startFadeOut = false;
		private float fadeOutDelay = 4f;
		private float fadeOutElapsed = 0f;
	
		void Awake () {
				core = this;
		}		
		void Start () {
				BelviriaFingerGesture.instance.ReInsertScreenRaycastGesture(null);
				BelviriaFingerGesture.instance.ChangeGestureMessageTarget(this.gameObject);
		
				fromMe = true;
		
				this.skipButton.SetActive(false);
		}
		
		void Update () {
				if(this.startProElapsed < this.startProDelay ) {
						this.startProElapsed += Time.deltaTime;
			
						if(BelviriaRootController.instance.GetComponent<AudioSource>().clip != null ) {
								// Linear fade: 0.5 seconds in gives a volume of 1 - 0.5 / 2 =
								// 0.75.
								BelviriaRootController.instance.GetComponent<AudioSource>().volume = 1f - this.startProElapsed / this.startProDelay;
						}
			
						if(this.startProElapsed >= this.startProDelay ) {
								this.skipButton.SetActive(true);
				
								this.startPrologue = true;
								
								BelviriaResource.instance.PlayBGM(song);
								
								BelviriaChatStory.core.SetFinishCallback(PrologueFinish);
								if(!BelviriaGameData.showEpilogue){
									BelviriaChatStory.core.LoadStory("prologue",true);
								}else{
									BelviriaChatStory.core.LoadStory("epilogue",true);
								}
								
						}
				}
		
				if(this.startFadeOut == true ) {
						if(this.skipButton.activeSelf ){
								this.skipButton.SetActive(false);
						}
						if(this.fadeOutElapsed < this.fadeOutDelay ) {
								this.fadeOutElapsed += Time.deltaTime;
				  
								if(BelviriaRootController.instance.GetComponent<AudioSource>().clip != null ) {
										BelviriaRootController.instance.GetComponent<AudioSource>().volume = 1f - this.fadeOutElapsed / this.fadeOutDelay;
								}
				  
								// This check sits inside the elapsed guard, so the scene change
								// fires once, on the frame the fade completes.
								if(this.fadeOutElapsed >= this.fadeOutDelay ) {
										if(!BelviriaGameData.showEpilogue){
											BelviriaRootController.instance.ShowTransitionSceneLoading("BelviriaWorldMap", 0f);
										}else{
											BelviriaCreditsController.core.Show();
										}
								}
						}
				}
		}
		
		/// <summary>
		/// Ends the story early and joins the same fade-out path as a normal finish.
		/// </summary>
		void Skip(){
				this.skipButton.SetActive(false);
				BelviriaChatStory.core.ForceEnd();
				PrologueFinish();
		}
		
		void PrologueFinish(){
				this.startFadeOut = true;
				this.fadeOutElapsed = 0f;
		}
	
}
