/*
 * Fades in a portal hint and keeps it animated. Show resets the timers, Update fades the panel in
 * over 0.5s, swings the arrow, and cycles the label through a fade and a blink that plays a sound
 * at each blink's end.
 */
using UnityEngine;

public class BelviriaPortalIndicator : MonoBehaviour {
	
	public UIPanel rootPanel;
	public UILabel indLabel;
	public UISprite indArrow;
	
	private float showElapsed;
	private bool isShowing;
	private float showDelay = 0.5f;
	
	private float blinkElapsed;
	private float blinkDelay = 0.15f;
	
	private float labelFadeElapsed;
	private float labelFadeDelay = 0.5f;
	
	private Vector3 arrowStartPos = new Vector3 (0f, 0f, 0f);
	private float arrowDist = 9f;
	
	void Update () {
		showElapsed += Time.deltaTime;
		if (isShowing == false) {
			rootPanel.alpha = showElapsed/showDelay;
			if (showElapsed >= showDelay) {
				rootPanel.alpha = 1f;
				isShowing = true;
			}
		}
		
		Vector3 pos = indArrow.transform.localPosition;
		// The arrow swings around its start x as sin(5t) * 9, a full swing about every 1.26s.
		pos.x = arrowStartPos.x + Mathf.Sin (showElapsed*5f)*arrowDist;
		indArrow.transform.localPosition = pos;
		if (labelFadeElapsed < labelFadeDelay) {
			labelFadeElapsed += Time.deltaTime;
			// Alpha is 1 - t/0.5 here, then snaps to 0.4 to start the 0.15s blink back up to 1.
			indLabel.alpha = (0.6f - labelFadeElapsed/labelFadeDelay) + 0.4f;
			if (labelFadeElapsed >= labelFadeDelay) {
				blinkElapsed = 0f;
				indLabel.alpha = 0.4f;
			}
		}
			
		if (blinkElapsed < blinkDelay) {
			blinkElapsed += Time.deltaTime;
			indLabel.alpha = 0.4f + ((blinkElapsed/blinkDelay)*0.6f);
			if (blinkElapsed >= blinkDelay) {
				labelFadeElapsed = 0f;
				indLabel.alpha = 1f;
				BelviriaResource.instance.PlayPortalIndicator();
			}
		}
	}
	
	public void Show () {
		isShowing = false;
		showElapsed = 0f;
		labelFadeElapsed = 0f;
		blinkElapsed = 0f;
		rootPanel.alpha = 0f;
		
		// The arrow's start position is captured only while it is still at x 0, so later Show
		// calls reuse the first value.
		if (arrowStartPos.x == 0f) {
			arrowStartPos = indArrow.transform.localPosition;
		}
		
		indArrow.transform.localPosition = arrowStartPos;
	}
}
