/*
 * Shows two timed screen effects. ShowFlash makes the flash texture fully opaque, and Update fades
 * it out over 0.5 s and then deactivates it. ShowBlind is ignored while a blind is already active.
 * It fades the blind sprite in over 0.5 s, moves it onto the target every frame, and ends through
 * HideBlind after the given duration, 10 s by default. The gameplay status indicator is set to
 * BLIND when the effect starts and cleared when it ends.
 */
using UnityEngine;

public class BelviriaSkillEffect : MonoBehaviour {
	public static BelviriaSkillEffect core;
	public UIPanel rootPanel;
	public tk2dSprite blindEffect;
	public UITexture flashEffect;

	private float showFlashDelay = 0.5f, showFlashElapsed; 
	private float showBlindDelay = 0.5f, showBlindElapsed; 
	private float flashElapsed, flashDelay;
	private float blindElapsed, blindDelay;
	public bool IsBlindShowing, IsFlashShowing;
	private BelviriaUnit target;

	void Start () {
		NGUITools.SetActive(blindEffect.gameObject, false);
		NGUITools.SetActive(flashEffect.gameObject, false);
		IsBlindShowing = false;
		IsFlashShowing = false;
		core = this;
	}

	void Update() {
		if(IsFlashShowing) {
			if(showFlashElapsed < showFlashDelay) {
				showFlashElapsed += Time.deltaTime;
				// Alpha falls linearly from 1, so 0.25 s after ShowFlash the flash is at half
				// opacity.
				flashEffect.alpha = 1 - (showFlashElapsed/showFlashDelay);
				if(showFlashElapsed >= showFlashDelay) {
					flashEffect.alpha = 0;
					IsFlashShowing = false;
					NGUITools.SetActive(flashEffect.gameObject, false);
				}
			}
		}

		if(IsBlindShowing) {
			if(showBlindElapsed < showBlindDelay) {
				showBlindElapsed += Time.deltaTime;
				blindEffect.color = new Color(1f, 1f, 1f, showBlindElapsed/showBlindDelay);
				if(showBlindElapsed >= showBlindDelay) {
					blindEffect.color = Color.white;
				}
			}

			if(target != null) {
				Vector3 pos = target.transform.position;
				// z is fixed at -13 so the sprite keeps a set depth while following the target's x
				// and y.
				pos.z = -13f;
				blindEffect.transform.position = pos;
			}

			// With the default 10 s, HideBlind runs on the first frame blindElapsed reaches 10. A
			// delay of 0 or less never expires here and needs an explicit HideBlind call.
			if (blindElapsed < blindDelay) {
				blindElapsed += Time.deltaTime;
				if (blindElapsed >= blindDelay) {
					HideBlind(); 
				}
			}
		}
	}

	public void ShowFlash() {
		showFlashElapsed = 0;
		flashEffect.alpha = 1;
		NGUITools.SetActive(flashEffect.gameObject, true);
		IsFlashShowing = true;
	}

	public void ShowBlind(BelviriaUnit target, float delay = 10) {
		if(IsBlindShowing)
			return;

		BelviriaGamePlay.instance.SetAbnormalInd("BLIND");
		BelviriaResource.instance.PlayBlindSound();
		
		this.target = target;
		blindDelay = delay;
		blindElapsed = 0;
		
		showBlindElapsed = 0f;
		blindEffect.color = new Color(1f, 1f, 1f, 0);
		blindEffect.gameObject.SetActive(true);		
		IsBlindShowing = true;
	}

	public void HideBlind() {
		// The indicator is cleared only if a gameplay instance exists; the sprite is hidden either
		// way.
		if(BelviriaGamePlay.instance != null)
			BelviriaGamePlay.instance.SetAbnormalInd(string.Empty);

		IsBlindShowing = false;
		blindEffect.gameObject.SetActive(false);
	}
}
