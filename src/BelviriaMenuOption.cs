/*
 * Options page with seven on/off button pairs, each mirroring one setting in BelviriaUserData.
 * Show reloads the stored options and pushes each into its pair. A button press reaches
 * OptionTriggered, which flips one setting through its Set method and saves. Each Set method
 * selects one button of its pair and deselects the other, then writes the setting.
 */
using UnityEngine;

public class BelviriaMenuOption : BelviriaMenu 
{
	public BelviriaOnOffButton bgmButtonON;
	public BelviriaOnOffButton bgmButtonOff;

	public BelviriaOnOffButton sfxButtonON;
	public BelviriaOnOffButton sfxButtonOff;

	public BelviriaOnOffButton visualButtonON;
	public BelviriaOnOffButton visualButtonOff;

	public BelviriaOnOffButton minimapButtonON;
	public BelviriaOnOffButton minimapButtonOff;

	public BelviriaOnOffButton damageButtonON;
	public BelviriaOnOffButton damageButtonOff;

	public BelviriaOnOffButton fogButtonON;
	public BelviriaOnOffButton fogButtonOff;

	public BelviriaOnOffButton swordParticleON;
	public BelviriaOnOffButton swordParticleOFF;

	private bool inited;

	public override void Awake ()
	{
		base.Awake ();

		Init ();
	}

	public override void Init ()
	{
		base.Init ();
	}
	
	public override void Show ()
	{
		base.Show ();
		
		BelviriaUserData.core.LoadOptions ();

		// Sound settings are stored as mute flags, so they are inverted to get the on state.
		SetBGM (!BelviriaUserData.core.muteBGM);
		SetSfx (!BelviriaUserData.core.muteSfx);
		SetVisual (BelviriaUserData.core.showEffect);
		SetDamage (BelviriaUserData.core.showDamage);
		SetMinimap (BelviriaUserData.core.showMiniMap);
		SetFog (BelviriaUserData.core.showGameFog);
		SetSwordParticle (BelviriaUserData.core.swordParticle);
	}
	
	/// <summary>
	/// Besides the buttons, this plays or pauses the root controller's AudioSource, only when its
	/// state differs.
	/// </summary>
	public void SetBGM (bool cond)
	{
		if (cond) {
			bgmButtonON.SetSelected (true);
			bgmButtonOff.SetSelected (false);
			
			if (!BelviriaRootController.instance.GetComponent<AudioSource> ().isPlaying) {
				BelviriaRootController.instance.GetComponent<AudioSource> ().Play ();
			}
		} else {
			bgmButtonON.SetSelected (false);
			bgmButtonOff.SetSelected (true);
			
			if (BelviriaRootController.instance.GetComponent<AudioSource> ().isPlaying) {
				BelviriaRootController.instance.GetComponent<AudioSource> ().Pause ();
			}
		}
		
		BelviriaUserData.core.muteBGM = !cond;
	}
	
	/// <summary>
	/// Sets only the flag; nothing here stops sounds that are already playing.
	/// </summary>
	public void SetSfx (bool cond)
	{
		if (cond) {
			sfxButtonON.SetSelected (true);
			sfxButtonOff.SetSelected (false);
		} else {
			sfxButtonON.SetSelected (false);
			sfxButtonOff.SetSelected (true);
		}
		
		BelviriaUserData.core.muteSfx = !cond;
	}

	public void SetSwordParticle (bool cond)
	{
		if (cond) {
			swordParticleON.SetSelected (true);
			swordParticleOFF.SetSelected (false);
		} else {
			swordParticleON.SetSelected (false);
			swordParticleOFF.SetSelected (true);
		}
		
		BelviriaUserData.core.swordParticle = cond;
	}

	public void SetVisual (bool cond)
	{
		if (cond) {
			visualButtonON.SetSelected (true);
			visualButtonOff.SetSelected (false);
		} else {
			visualButtonON.SetSelected (false);
			visualButtonOff.SetSelected (true);
		}
		
		BelviriaUserData.core.showEffect = cond;
	}

	public void SetMinimap (bool cond)
	{
		if (cond) {
			minimapButtonON.SetSelected (true);
			minimapButtonOff.SetSelected (false);
		} else {
			minimapButtonON.SetSelected (false);
			minimapButtonOff.SetSelected (true);
		}
		
		BelviriaUserData.core.showMiniMap = cond;
	}

	public void SetFog (bool cond)
	{
		if (cond) {
			fogButtonON.SetSelected (true);
			fogButtonOff.SetSelected (false);
		} else {
			fogButtonON.SetSelected (false);
			fogButtonOff.SetSelected (true);
		}
		
		BelviriaUserData.core.showGameFog = cond;
	}

	public void SetDamage (bool cond)
	{
		if (cond) {
			damageButtonON.SetSelected (true);
			damageButtonOff.SetSelected (false);
		} else {
			damageButtonON.SetSelected (false);
			damageButtonOff.SetSelected (true);
		}
		
		BelviriaUserData.core.showDamage = cond;
	}
	
	/// <summary>
	/// Flips the named setting. The sound cases pass the current mute flag unchanged, which is the
	/// toggle: with muteBGM true, SetBGM(true) plays music and sets muteBGM to false. An unknown
	/// name changes nothing but still plays the sound and saves.
	/// </summary>
	public void OptionTriggered (string type)
	{
		switch (type) {
		case "BGM":
			SetBGM (BelviriaUserData.core.muteBGM);
			break;
		case "SFX":
			SetSfx (BelviriaUserData.core.muteSfx);
			break;
		case "Visual":
			SetVisual (!BelviriaUserData.core.showEffect);
			
			break;
		case "MiniMap":
			SetMinimap (!BelviriaUserData.core.showMiniMap);
			
			break;
			
		case "Fog":
			SetFog (!BelviriaUserData.core.showGameFog);
			
			break;
			
		case "Damage":
			SetDamage (!BelviriaUserData.core.showDamage);
			
			break;

		case "SwordParticle":
			SetSwordParticle(!BelviriaUserData.core.swordParticle);
			
			break;
		}
		
		BelviriaResource.instance.PlayOKSound ();
		
		BelviriaUserData.core.SaveOptions ();
	}
}
