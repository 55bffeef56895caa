/*
 * Drives the equipment page. Each slot in eqSlot is bound by index to the character's equipment
 * list. Selecting a slot fills the name and description labels and turns the upgrade button on or
 * off. Upgrading spends gold, moves the slot to its next tier, saves, recomputes attributes and
 * checks mastery achievements. The slots slide in once, shortly after the page starts updating.
 */
using UnityEngine;

public class BelviriaMenuEquipment : BelviriaMenu
{
		public BelviriaInGameEq[] eqSlot;

		public UILabel eqNameLabel;
		public UILabel eqDescLabel;

		public BelviriaInGameEq currentSelectedEqData;
		public BelviriaEquipmentData curSelectedEquipment;

		public UISprite upgradeButton;
		public UILabel upgradeLabel;

		private AnimationCurve curve;

		private Vector3 oneScale = Vector3.one;
		private float prepareElapsed;
		private float prepareDelay = 0.2f;
	
		public static BelviriaMenuEquipment core;

		public bool inited = false;

		public override void Awake ()
		{
				base.Awake ();
				Init ();
		}

		/// <summary>
		/// Guarded by inited because it runs from Awake, from Show and from the controller's
		/// InitAllMenu. It reads the animation curve from the menu controller, so that controller
		/// must already be set as core.
		/// </summary>
		public override void Init ()
		{
				if (inited)
						return;
	
				inited = true;
		
				core = this;
		
				curve = BelviriaMenuController.core.inGameItemAnimationCurve;

				BelviriaElena elena = BelviriaUserData.core.elena;
		
				int max = eqSlot.Length;
		
				// Slot i shows elena.equipment[i], and SaveEquipment writes back in the same
				// order.
				for (int i = 0; i < max; i++) {
						eqSlot [i].SetEquipment (elena.equipment [i]);
						eqSlot [i].eqMenuController = this;
				}
		}

		protected override void Update ()
		{
				base.Update ();

				// prepareElapsed is only ever increased, so the slide-in plays a single time, 0.2
				// s after updates begin.
				if (prepareElapsed < prepareDelay) {

						prepareElapsed += Time.deltaTime;
			
						if (prepareElapsed >= prepareDelay) {
								Animate ();
						}
				}
		}

		public void DisableUpgradeButton ()
		{
				// The button colour doubles as its on/off state, so repeated calls do nothing.
				if (upgradeButton.color == Color.grey)
						return;
		
				upgradeButton.color = Color.grey;
				upgradeLabel.color = Color.grey;
		
				upgradeButton.GetComponent<UIButtonScale> ().enabled = false;
				upgradeButton.GetComponent<UIButtonMessage> ().enabled = false;

		}

		public void EnableUpgradeButton ()
		{
				if (upgradeButton.color == Color.white)
						return;
		
				upgradeButton.color = Color.white;
				upgradeLabel.color = new Color32 (103, 255, 123, 255);
		
				upgradeButton.GetComponent<UIButtonScale> ().enabled = true;
				upgradeButton.GetComponent<UIButtonMessage> ().enabled = true;

		}

		public override void UpdateValue ()
		{
				base.UpdateValue ();
		}

		/// <summary>
		/// Reads nextEq, so it assumes the selected item has an upgrade; EqTriggered disables the
		/// button otherwise.
		/// </summary>
		public void OnUpgrade ()
		{
				BelviriaResource.instance.PlayOKSound ();

				BelviriaDialogController.core.AddDialog (2,
						"Confirmation Dialog", "Upgrade This Equipment for " +
						curSelectedEquipment.nextEq.price + " Gold?", 2,
						OnEqUpgrade, null, "OK", "Cancel");
		}
		void OnEqUpgrade ()
		{
				// Gold is checked again when the player confirms, not when the dialog opens.
				if (curSelectedEquipment.nextEq.price <= BelviriaUserData.core.userGold) {
						BelviriaUserData.core.userGold -= curSelectedEquipment.nextEq.price;
			
						currentSelectedEqData.SetEquipment (curSelectedEquipment.nextEq);
						curSelectedEquipment = curSelectedEquipment.nextEq;

						UpdateValue ();
						EqTriggered (curSelectedEquipment, currentSelectedEqData);
						SaveEquipment ();

						BelviriaServiceAnalytic.core.Log ("EqUpgrade_" + curSelectedEquipment.id);

						BelviriaResource.instance.PlayBuyThings ();
			
						BelviriaUIParticleController.core.ShowUpgradeParticle (
								currentSelectedEqData.icon.transform.position);
			
						BelviriaUserData.core.elena.GenerateAttributeFromEquipment ();
			
						BelviriaServiceCenterNative.core.ReportAchievement ("ACHIEVEMENT_ID_EQUIPMENT_UPGRADE");

						//giving bonus for equipment master
						int masterCount = 0;
		
						// A slot with no nextEq is at its top tier. Each such slot triggers its
						// category achievement check, and only when every slot is maxed is the
						// overall mastery awarded.
						int max = eqSlot.Length;
						for (int i = 0; i < max; i++) {
								if (eqSlot [i].equipment.nextEq == null) {
										masterCount++;
				
										BelviriaAchievementController.core.CheckAchievement (
												eqSlot [i].equipment.cat + "Master", "Equipment");
								}
						}
		
						if (masterCount == eqSlot.Length) {
				
								BelviriaAchievementController.core.AddNewAchievement ("eqMaster");
				
								BelviriaServiceCenterNative.core.ReportAchievement ("ACHIEVEMENT_ID_EQUIPMENT_MASTER");
						}
				} else {
						BelviriaDialogController.core.AddDialog (2, 
								"Game Dialog", "You don't have enough Gold to Upgrade the Equipment.", 
								1, null, null, "OK", "Cancel");
				}
		}

		private void SaveEquipment ()
		{
				// Copies the slot data back into the character in slot order, then saves both the
				// user and equipment records.
				int max = eqSlot.Length;
				BelviriaElena data = BelviriaUserData.core.elena;
		
				for (int i = 0; i < max; i++) {
						data.equipment [i] = eqSlot [i].equipment;
				}

				BelviriaUserData.core.SaveUserData ();
				BelviriaUserData.core.SaveEquipmentData ();
		}

		/// <summary>
		/// With a null cEq the labels and button keep their old state, but the selection still
		/// moves to eq. The [RRGGBB]..[-] codes are NGUI colour tags.
		/// </summary>
		public void EqTriggered (BelviriaEquipmentData cEq, BelviriaInGameEq eq)
		{
				if (currentSelectedEqData != null) {
						currentSelectedEqData.Deselected ();
				}

				if (cEq != null) {
						eqNameLabel.text = cEq.name;
						eqDescLabel.text = "[00FF00]" + cEq.attDesc + "[-]";

						BelviriaEquipmentData nextEq = cEq.nextEq;

						if (nextEq != null) {
								eqDescLabel.text += "\n[00FFFF]Next Upgrade : [-]";
								eqDescLabel.text += "\n\n[4f95ff]" + nextEq.name + "[-]";
								eqDescLabel.text += "\n[00FF00]" + nextEq.attDesc + "[-]";
				
								eqDescLabel.text += "\n\n[FFFF00]Price : " + nextEq.price + "[-]";
				
								EnableUpgradeButton ();
						} else {
								DisableUpgradeButton ();
						}
				}

				curSelectedEquipment = cEq;
				currentSelectedEqData = eq;

				currentSelectedEqData.Selected ();
		}

		/// <summary>
		/// Each slot tweens over 0.5 s from its place to x = 0, delayed 0.1 s per index; slot 3
		/// starts at 0.3 s.
		/// </summary>
		protected void Animate ()
		{
				int max = eqSlot.Length;
				for (int i = 0; i < max; i++) {
						BelviriaInGameEq cInGame = eqSlot [i];
			
						Vector3 ori = cInGame.transform.localPosition;
						Vector3 moved = ori;
						moved.x = 0f;

						cInGame.Animate (0.5f, ori, moved, i * 0.1f, curve);
				}
		}

		/// <summary>
		/// Selects the first slot, so the labels never show a stale item.
		/// </summary>
		public override void Show ()
		{
				base.Show ();

				Init ();
		
				UpdateValue ();
		
				EqTriggered (eqSlot [0].equipment, eqSlot [0]);

		}
}
