using UnityEngine;

/// <summary>
/// Elena's sword slash and its trail particles. The slash animation follows the attack step and
/// its frame; the trail grows with the combo (one particle object per level) and is hidden when
/// the combo ends.
/// </summary>
public class BelviriaSwordSlash : MonoBehaviour {

	public tk2dSpriteAnimator slash;
	public GameObject[] particles;
	public int comboPerLevel = 10;

	private int particleLevel;
	private bool particleEnabled;

	public void Animate(int combo, int frame) {
		if(slash == null) return;
		tk2dSpriteAnimationClip clip = slash.GetClipById(combo);
		if(clip == null) return;
		if(!slash.IsPlaying(clip)) slash.Play(clip);
		slash.SetFrame(frame);
	}

	public void EnableSlash() {
		if(slash != null) slash.gameObject.SetActive(true);
	}

	public void DisableSlash() {
		if(slash != null) slash.gameObject.SetActive(false);
	}

	public void SetParticleBasedOnCombo(int combo) {
		if(particles == null || particles.Length == 0) return;
		particleLevel = Mathf.Clamp(combo / comboPerLevel, 0, particles.Length - 1);
		ShowParticle();
	}

	// The trail stays where the slash is drawn.
	public void SetParticleToAnim() {
		if(particles == null || slash == null) return;
		foreach(GameObject p in particles) {
			if(p != null) p.transform.position = slash.transform.position;
		}
	}

	public void EnableParticle() {
		particleEnabled = true;
		ShowParticle();
	}

	public void DisableParticle() {
		particleEnabled = false;
		ShowParticle();
	}

	public void HideParticle() {
		particleLevel = 0;
		DisableParticle();
	}

	void ShowParticle() {
		if(particles == null) return;
		for(int i = 0; i < particles.Length; i++) {
			if(particles[i] != null) particles[i].SetActive(particleEnabled && i == particleLevel);
		}
	}
}
