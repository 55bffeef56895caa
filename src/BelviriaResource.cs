using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's shared assets on the persistent root: Elena's prefab, the skill prefabs, the
/// sword, the bars and shadow every unit uses, the pooled effects and the sound clips. Sounds play
/// through the root controller's AudioSource: effects as one-shots unless muted, music as its
/// looping clip.
/// </summary>
public class BelviriaResource : MonoBehaviour {

	public static BelviriaResource instance;

	public BelviriaElena elenaPrefab;
	public List<BelviriaSkill> allSkills;
	public GameObject sword;
	public GameObject unitShadow;
	public GameObject castBar;
	public GameObject hpBar;

	public BelviriaEffect E_magicAura, E_resurection, E_slash1, E_slash2, E_PoisonDamage, E_fireHit, E_fireHit2,
		E_waterHit, E_ElectricHit, E_levelUp, E_useHPItem, E_useMPItem, E_earthHit, E_Freeze, E_Stun;
	public GameObject E_WorldMapParticle;

	public AudioClip A_smack01, A_punch05, A_levelUp, A_getItem, A_getDiamond;
	public AudioClip selectSound, hoverSound, okSound, cancelSound, buyThingsSound, resultListSound, stunSound,
		shockedSound, blindSound, resurrectionSound, explosionSound, thunderSound, sevenSwordSound, sevenSwordHitSound,
		elenaSevenSwordSound, healSound, portalIndicatorSound, castingSound;

	void Awake() {
		instance = this;
	}

	public BelviriaElena SpawnElena(bool persistent) {
		BelviriaElena elena = Instantiate(elenaPrefab);
		elena.name = elenaPrefab.name;
		if(persistent) {
			DontDestroyOnLoad(elena.gameObject);
		}
		return elena;
	}

	public BelviriaSkill GetSkill(string id) {
		for(int i = 0; i < allSkills.Count; i++) {
			if(allSkills[i].name == id) {
				return allSkills[i];
			}
		}
		return null;
	}

	public GameObject GetSword() {
		return sword;
	}

	AudioSource Source() {
		return BelviriaRootController.instance.GetComponent<AudioSource>();
	}

	public void PlaySE(AudioClip clip) {
		if(clip == null || BelviriaUserData.core.muteSfx) return;
		Source().PlayOneShot(clip);
	}

	/// <summary>
	/// Music clips are loaded by name from Resources "Music/"; the volume is set back to full,
	/// since scenes fade it out before a change.
	/// </summary>
	public void PlayBGM(string id) {
		AudioClip clip = Resources.Load<AudioClip>(BelviriaGameData.Path_Music + "/" + id);
		if(clip == null) {
			Debug.LogError("Music not found: " + id);
			return;
		}
		AudioSource source = Source();
		source.clip = clip;
		source.loop = true;
		source.volume = 1f;
		if(!BelviriaUserData.core.muteBGM) {
			source.Play();
		}
	}

	public void PlayChatSE(string id) {
		PlaySE(Resources.Load<AudioClip>(BelviriaGameData.Path_Sfx + "/" + id));
	}

	public void PlaySelectSound() {
		PlaySE(selectSound);
	}

	public void PlayHoverSound() {
		PlaySE(hoverSound);
	}

	public void PlayOKSound() {
		PlaySE(okSound);
	}

	public void PlayCancelSound() {
		PlaySE(cancelSound);
	}

	public void PlayBuyThings() {
		PlaySE(buyThingsSound);
	}

	public void PlayResultList() {
		PlaySE(resultListSound);
	}

	public void PlayStunSound() {
		PlaySE(stunSound);
	}

	public void PlayShockedSound() {
		PlaySE(shockedSound);
	}

	public void PlayBlindSound() {
		PlaySE(blindSound);
	}

	public void PlayResurrectionSound() {
		PlaySE(resurrectionSound);
	}

	public void PlayExplosionSound() {
		PlaySE(explosionSound);
	}

	public void PlayThunderSound() {
		PlaySE(thunderSound);
	}

	public void PlaySevenSword() {
		PlaySE(sevenSwordSound);
	}

	public void PlaySevenSwordHit() {
		PlaySE(sevenSwordHitSound);
	}

	public void PlayElenaSevenSword() {
		PlaySE(elenaSevenSwordSound);
	}

	public void PlayHealSound() {
		PlaySE(healSound);
	}

	public void PlayPortalIndicator() {
		PlaySE(portalIndicatorSound);
	}

	public void PlayCasting() {
		PlaySE(castingSound);
	}
}
