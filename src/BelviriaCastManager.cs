using UnityEngine;
using PathologicalGames;

/// <summary>
/// The cast bar over a unit that casts a skill: it fills over the cast delay, then calls back
/// once. Disable sends it back to the "Game" pool.
/// </summary>
public class BelviriaCastManager : MonoBehaviour {

	public Transform bar;

	private float castDelay;
	private float castElapsed;
	private System.Action onFinish;

	public void Init(float delay, Vector3 pos, System.Action onFinish) {
		castDelay = delay;
		castElapsed = 0f;
		this.onFinish = onFinish;
		transform.position = pos;
		SetFill(0f);
	}

	void Update() {
		if(onFinish == null || BelviriaGamePlay.gamePaused) return;

		castElapsed += Time.deltaTime;
		SetFill(castDelay > 0f ? castElapsed / castDelay : 1f);
		if(castElapsed >= castDelay) {
			System.Action done = onFinish;
			onFinish = null;
			done();
		}
	}

	void SetFill(float fill) {
		if(bar != null) bar.localScale = new Vector3(Mathf.Clamp01(fill), 1f, 1f);
	}

	public void Disable() {
		onFinish = null;
		if(PoolManager.Pools["Game"].IsSpawned(transform)) {
			PoolManager.Pools["Game"].Despawn(transform);
		}
	}
}
