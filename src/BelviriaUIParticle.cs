using UnityEngine;

/// <summary>
/// A one-shot particle burst shown over the UI; the copy removes itself after its life time.
/// </summary>
public class BelviriaUIParticle : MonoBehaviour {

	public float lifeTime = 1f;

	void Start() {
		Destroy(gameObject, lifeTime);
	}
}
