/*
 * Shows a difficulty marker with a short pop. Selected activates it at 1.5x scale, Update shrinks
 * it linearly to 1x over 0.1s, and Deselected hides it.
 */
using UnityEngine;

public class BelviriaMapDifficulty : MonoBehaviour {
	
	public int index;
	
	private float animElapsed;
	private bool animating;
	private float animDelay = 0.1f;
	private float startScale = 1.5f;
	
	private Vector3 scaleVector = Vector3.one;
	
	void Update () {
		if (animating == true && animElapsed < animDelay) {
			animElapsed += Time.deltaTime;
			
			
			// The scale moves from 1.5 toward 1 (1.25 at 0.05s) and is snapped to exactly 1 when
			// the timer ends.
			float newScale = startScale + (1f - startScale)*(animElapsed/animDelay);
			
			scaleVector.x = newScale;
			scaleVector.y = newScale;
			
			if (animElapsed >= animDelay) {
				animating = false;
				scaleVector.x = 1f;
				scaleVector.y = 1f;
			}
			transform.localScale = scaleVector;
		}
	}
	
	public void Selected () {
		animElapsed = 0f;
		animating = true;
		scaleVector.x = startScale;
		scaleVector.y = startScale;
		transform.localScale = scaleVector;
		
		NGUITools.SetActive (gameObject, true);

	}
	
	public void Deselected () {
		NGUITools.SetActive (gameObject, false);
	}
}
