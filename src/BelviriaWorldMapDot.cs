using UnityEngine;

/// <summary>
/// One dot of the path between two world-map nodes. Animate grows it from nothing and then calls
/// back, so the map can show the next dot; DontAnimate shows it at once.
/// </summary>
public class BelviriaWorldMapDot : MonoBehaviour {

	public float animateDelay = 0.3f;

	private System.Action onDone;
	private float elapsed;
	private bool animating;

	public void Animate(System.Action onDone) {
		this.onDone = onDone;
		elapsed = 0f;
		animating = true;
		transform.localScale = Vector3.zero;
	}

	public void DontAnimate() {
		animating = false;
		transform.localScale = Vector3.one;
	}

	void Update() {
		if(!animating) return;
		elapsed += Time.deltaTime;
		float scale = Mathf.Clamp01(elapsed / animateDelay);
		transform.localScale = new Vector3(scale, scale, 1f);
		if(elapsed >= animateDelay) {
			animating = false;
			if(onDone != null) onDone();
		}
	}
}
