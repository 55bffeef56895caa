/*
 * A base behaviour that gives subclasses overridable touch and gesture hooks. The only built-in
 * behaviour is dragging: draggedObject follows the finger and is released when the finger lifts.
 */
using UnityEngine;

public class BelviriaMonoBehaviour : MonoBehaviour {

	protected GameObject draggedObject;
	protected Vector3 fingerPos=Vector3.zero;
	protected Vector3 startObjPos=Vector3.zero;
	protected Vector3 startFingerPos=Vector3.zero;

	protected virtual void Start() {
	}

	protected virtual void Update() {
	}

	protected virtual void OnTap(TapGesture gesture) {
	}

	protected virtual void OnFingerDown(FingerDownEvent evt) {
		if(evt.Selection != null)
		{
		}
	}

	protected virtual void OnFingerMove(FingerMotionEvent evt) {

		if(draggedObject!=null)
		{
			// A z of 1 places the converted finger point one unit in front of the main camera.
			Vector3 newFingerPos=Camera.main.ScreenToWorldPoint( new Vector3(evt.Position.x,evt.Position.y,1));
			// The object moves by the finger's world displacement since the drag began, so it
			// keeps its grab offset. Subclasses must set draggedObject, startObjPos and
			// startFingerPos when a drag starts.
			Vector3 pos=startObjPos + (newFingerPos - startFingerPos);
			draggedObject.transform.position=pos;
		}
	}

	protected virtual void OnFingerUp(FingerUpEvent evt)
	{
		draggedObject=null;
	}

	protected virtual void OnFingerHover(FingerHoverEvent evt) {
	}

	protected virtual void OnFingerStationary(FingerMotionEvent evt) {
	}

	protected virtual void OnPinch(PinchGesture gesture) {
	}
}
