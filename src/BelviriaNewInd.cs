using UnityEngine;

/// <summary>
/// The "new" mark over a world-map node that just opened; it bobs up and down while shown.
/// </summary>
public class BelviriaNewInd : MonoBehaviour {

	public float bobHeight = 5f;
	public float bobSpeed = 4f;

	private Vector3 basePos;
	private float elapsed;

	public void Show() {
		basePos = transform.localPosition;
		elapsed = 0f;
		gameObject.SetActive(true);
	}

	void Update() {
		elapsed += Time.deltaTime;
		Vector3 pos = basePos;
		pos.y += Mathf.Sin(elapsed * bobSpeed) * bobHeight;
		transform.localPosition = pos;
	}
}
