using UnityEngine;

/// <summary>
/// Hands the touch events of FingerGestures to one object at a time: the current screen's
/// controller (main menu, world map, prologue, stage or menu) names itself as the message target,
/// and the camera its touches are picked with.
/// </summary>
public class BelviriaFingerGesture : MonoBehaviour {

	public static BelviriaFingerGesture instance;

	public GameObject targetGameObject;
	public Camera cameraTarget;

	void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnEnable() {
		FingerGestures.OnFingerEvent += OnFingerEvent;
		FingerGestures.OnGestureEvent += OnGestureEvent;
	}

	void OnDisable() {
		FingerGestures.OnFingerEvent -= OnFingerEvent;
		FingerGestures.OnGestureEvent -= OnGestureEvent;
	}

	public void ReInsertScreenRaycastGesture(Camera cam = null) {
		cameraTarget = cam != null ? cam : Camera.main;
	}

	public void ChangeGestureMessageTarget(GameObject target) {
		targetGameObject = target;
	}

	void OnFingerEvent(FingerEvent evt) {
		if(targetGameObject != null) {
			targetGameObject.SendMessage(evt.Name, evt, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnGestureEvent(Gesture gesture) {
		if(targetGameObject != null) {
			targetGameObject.SendMessage(gesture.Name, gesture, SendMessageOptions.DontRequireReceiver);
		}
	}
}
