using UnityEngine;
using PathologicalGames;

/// <summary>
/// A pooled effect animation. Reset plays it again from its first frame; when it ends it goes
/// back to the "Game" pool. While followingUnit is set it stays on its unit, at its offset.
/// </summary>
public class BelviriaEffect : MonoBehaviour {

	public string id;
	public float offsetX;
	public float offsetY;
	public BelviriaUnit unit;
	public bool followingUnit;
	public tk2dSpriteAnimator animator;

	void Awake() {
		if(animator == null) animator = GetComponent<tk2dSpriteAnimator>();
	}

	public void Reset() {
		if(animator == null) return;
		animator.AnimationCompleted = EffectComplete;
		animator.PlayFromFrame(0);
	}

	void EffectComplete(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
		if(PoolManager.Pools["Game"].IsSpawned(transform)) {
			PoolManager.Pools["Game"].Despawn(transform);
		}
	}

	void Update() {
		if(followingUnit && unit != null) {
			Vector3 pos = transform.position;
			pos.x = unit.transform.position.x + offsetX;
			pos.y = unit.transform.position.y + offsetY;
			transform.position = pos;
		}
	}
}
