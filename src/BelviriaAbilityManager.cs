/*
 * Applies what a shortcut does once BelviriaGamePlay has accepted the touch. The caller keeps the
 * books: it takes the item count, the mana and starts the cool down, and for sword skills it has
 * already rolled the damage (InitDamage) and handed the data to Elena (SetSwordSkill). Here items
 * heal, cure or revive, and sword skills start Elena's move.
 */
using UnityEngine;

public class BelviriaAbilityManager {
	
	/// <summary>
	/// Potions heal by the item's initialValue; cures end the status they name; the phoenix
	/// feather revives Elena.
	/// </summary>
	public void UseItem(string id, BelviriaElena elena, BelviriaSkillData skillData) {
		BelviriaGamePlay gamePlay = BelviriaGamePlay.instance;
		
		// The elixir's 99999 means "all": the amount is capped at the maximum so the number
		// shown is the one healed at most.
		int hp = Mathf.Min(skillData.initialValue, elena.attributes[BelviriaAttribute.HP].GetModifiedValue());
		int mana = Mathf.Min(skillData.initialValue, elena.attributes[BelviriaAttribute.MP].GetModifiedValue());
		
		switch(id) {
		case "healthPotion":
			gamePlay.HealHP(hp);
			break;
		case "manaPotion":
			gamePlay.HealMana(mana);
			break;
		case "elmFruit":
		case "elmExtract":
		case "elixir":
			gamePlay.HealHP(hp);
			gamePlay.HealMana(mana);
			break;
		case "antiToxinPowder":
			Cure(elena, BelviriaAbnormal.POISONED);
			break;
		case "tearDrop":
			Cure(elena, BelviriaAbnormal.BLIND);
			if(BelviriaSkillEffect.core.IsBlindShowing) {
				BelviriaSkillEffect.core.HideBlind();
			}
			break;
		case "echoNectar":
			Cure(elena, BelviriaAbnormal.SILENCE);
			break;
		case "phoenixFeather":
			elena.Resurrection();
			break;
		}
	}
	
	/// <summary>
	/// Starts Elena's move for a Sword skill; its damage and id already sit in her sword data.
	/// </summary>
	public void UseSwordSkill(string id, BelviriaElena elena, BelviriaSkillData skillData) {
		switch(id) {
		case "bowlingBash":
			elena.SharpBash();
			break;
		case "cleavySlash":
			elena.ShadowShift();
			break;
		case "iceSlash":
			elena.IceSlash();
			break;
		case "tripleStrike":
			elena.HundredSlash();
			break;
		}
	}
	
	/// <summary>
	/// Ends Elena's status when it is of the given type; Finish lifts its effect (silence frees the
	/// skills) and its callback clears the status and the HUD label.
	/// </summary>
	private void Cure(BelviriaElena elena, int abnormalType) {
		BelviriaResource.instance.PlayHealSound();
		
		if(elena.abnormalStatus != null && elena.abnormalStatus.aType == abnormalType) {
			elena.abnormalStatus.Finish();
		}
	}
}
