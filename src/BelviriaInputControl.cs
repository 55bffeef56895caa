/*
 * Tracks whether each arrow key is held, setting the flag on press and clearing it on release.
 * Left/right and up/down are paired with else-if, so only one key of each pair changes per frame.
 */
using UnityEngine;

public class BelviriaInputControl : MonoBehaviour {

	private bool leftTrigger = false;
	private bool rightTrigger = false;
	private bool downTrigger = false;
	private bool upTrigger = false;

	void Update(){
		if(Input.GetKeyDown(KeyCode.LeftArrow)){
			leftTrigger = true;
		}else if(Input.GetKeyDown(KeyCode.RightArrow)){
			rightTrigger = true;
		}

		if(Input.GetKeyUp(KeyCode.LeftArrow)){
			leftTrigger = false;
		}else if(Input.GetKeyUp(KeyCode.RightArrow)){
			rightTrigger = false;
		}

		if(Input.GetKeyDown(KeyCode.UpArrow)){
			upTrigger = true;
		}else if(Input.GetKeyDown(KeyCode.DownArrow)){
			downTrigger = true;
		}
	
		if(Input.GetKeyUp(KeyCode.UpArrow)){
			upTrigger = false;
		}else if(Input.GetKeyUp(KeyCode.DownArrow)){
			downTrigger = false;
		}

	}

}
