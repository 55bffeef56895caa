/*
 * Animates one row of the results screen. Show records the row's resting position, offsets LABEL
 * rows 500 units to the left and arms a wait of the given delay. Update then fades the label in
 * over 0.4 s while sliding it back to rest, plays the list sound once for LABEL rows, and fires
 * the one-shot callback when done. SetText and Hide fetch the UILabel lazily, so they work before
 * the label field is assigned.
 */
using UnityEngine;
using System;

public class BelviriaResultList : MonoBehaviour {
	public enum ResultType {
		LABEL,
		RESULT
	};

	public enum ResultMode {
		DIFFICULTY,
		TIME,
		KILL,
		FLINCH,
		GOLD,
		BONUS_GOLD
	};

	public ResultType type;
	public ResultMode mode;

	private float showDelay = 0.4f, showElapsed=0f;
	private float beforeElapsed=0f, beforeDelay=0f;
	/// <summary>
	/// Starts true so a row stays idle until Show is called.
	/// </summary>
	private bool IsShowing = true;
	private bool IsWaiting;

	public UILabel label;

	private Vector3 startPos, lastPos;
	private Action callback;

	void Update() {
		if(!IsShowing) {			
			if(beforeElapsed < beforeDelay) {
				beforeElapsed += Time.deltaTime;
				if(beforeElapsed >= beforeDelay) {
					IsWaiting = false;
				}
			}

			if(!IsWaiting && showElapsed < showDelay) {
				if(!playSound) {
					playSound = true;
					if(type == ResultType.LABEL)
						BelviriaResource.instance.PlayResultList();
				}

				showElapsed += Time.deltaTime;
				float ratio = showElapsed/showDelay;

				label.alpha = ratio;
				Vector3 pos = transform.localPosition;
				// Linear slide: halfway through (0.2 s), a LABEL row is 250 units left of its
				// resting x.
				pos.x = startPos.x + (lastPos.x - startPos.x) * ratio;
				this.transform.localPosition = pos;

				if(showElapsed >= showDelay) {
					label.alpha = 1;
					this.transform.localPosition = lastPos;
					IsShowing = true;

					// Cleared after firing, so a callback runs once per SetCallback.
					if(callback != null) {
						callback();
						callback = null;
					}
				}
			}
		}
	}

	public void SetText(string val) {
		if(this.label == null) {
			this.label = this.GetComponent<UILabel>();
		}
		this.label.text = val;
	}

	public void SetCallback(System.Action cb = null) {
		callback = cb;
	}

	public void Hide() {
		if(this.label == null) {
			this.label = this.GetComponent<UILabel>();
		}
		this.label.alpha = 0;
	}

	bool playSound = false;
	public void Show(float delay) {
		if(this.label == null) {
			this.label = this.GetComponent<UILabel>();
		}

		beforeDelay = delay;
		IsShowing = false;
		playSound = false;
		if(delay > 0) 
			IsWaiting = true;

		lastPos = this.gameObject.transform.localPosition;
		startPos = lastPos;
		if(type==ResultType.LABEL)
			startPos.x -= 500;

		showElapsed = 0;
		beforeElapsed = 0;
	}
}
