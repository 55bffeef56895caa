/*
 * Plays the world map subtitle entrance. Positions are captured once in Start. Each Animate call
 * resets the root and subtitle label, places the map label and difficulty container at fixed
 * offsets, and tweens them back over one second.
 */
using UnityEngine;
using DG.Tweening;

public class WorldmapSubtitle : MonoBehaviour {
	public UILabel subtitleLabel;
	public UILabel subtitleMapLabel;
	public GameObject diffCont;
	
	private Vector3 goPos;
	private Vector3 subtitlePos;
	private Vector3 subtitleMapPos;
	
	void Start() {
		goPos = this.transform.position;
		subtitlePos = subtitleLabel.transform.position;
		subtitleMapPos = subtitleMapLabel.transform.position;
		Animate();
	}
	
	public void Animate(){
		this.transform.position = goPos;
		subtitleLabel.transform.position = subtitlePos;
		// Read before the container is moved, so the tween returns it to where it was when Animate
		// was called.
		Vector3 diffPos = diffCont.transform.position;
		
		Vector3 subMapTemp = subtitleMapLabel.transform.position;
		subMapTemp.x = 430f;
		subtitleMapLabel.transform.position = subMapTemp;
		
		Vector3 diffTemp = diffCont.transform.position;
		diffTemp.y = 17.6f;
		diffCont.transform.position = diffTemp;
		
		subtitleMapLabel.transform.DOMoveX (subtitleMapPos.x, 1f).SetEase (Ease.OutExpo);
		diffCont.transform.DOMoveY (diffPos.y, 1f).SetEase (Ease.OutExpo);
	}
}
