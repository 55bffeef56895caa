/*
 * Checks, without the stages, the numbers the game rules produce: skill values as a skill's level
 * changes, equipment attributes recomputed after gear is swapped, and the encoder's encode–decode
 * cycle. Two of the tests load the game's own data first, and the encoder test needs none.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

namespace Belviria.Tests {
	// The rules the jobs rest on: skill values by level, equipment attribute strings and the
	// encoder's round trip.
	public class RulesTest {
		/// <summary>
		/// Reads the XML data copied beside the test binaries and wraps it in a TextAsset, the form
		/// the Init methods take.
		/// </summary>
		static TextAsset Data(string name) {
			return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name + ".xml")));
		}

		[Fact]
		public void SkillValuesFollowItsLevel() {
			if(Isolated.Outside(this)) return;
			// A device whose culture writes a decimal comma reads the data's decimal points alike.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			BelviriaSkill.Init(Data("gameSkillXML"));
			BelviriaSkillData fireBall = BelviriaSkill.GetSkillData("fireBall");
			// At level 0 the expected price is 250 and the cast time 1 second, while at level 3
			// the price is 1000 and the cast time 0.6, so both values are expected to follow the
			// level setter.
			fireBall.Level = 0;
			Assert.Equal(1f, fireBall.GetCastTime());
			Assert.Equal(250, fireBall.GetPrice());
			fireBall.Level = 3;
			Assert.Equal(300, fireBall.InitDamage());
			Assert.Equal(1000, fireBall.GetPrice());
			Assert.Equal(0.6f, fireBall.GetCastTime());
			Assert.Equal(3f, fireBall.GetCoolDown());
			Assert.Equal(50, BelviriaSkill.GetSkillData("healthPotion").price);
			// Puts the invariant culture back so that tests run after this one do not read numbers
			// as de-DE.
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		}

		[Fact]
		public void EquipmentAttributeStringsChangeTheUnit() {
			if(Isolated.Outside(this)) return;
			// Starts the game and lets it run half a second so BelviriaUserData.core exists, and
			// ResetData then restores the starting equipment, whose ATK is 10.
			Play.Start().Do("wait 0.5");
			BelviriaUserData.core.ResetData();
			BelviriaElena elena = BelviriaUserData.core.elena;
			Assert.Equal(10, elena.attributes[BelviriaAttribute.ATK].eqValue);
			// An iron sword in slot 0 is expected to raise ATK to 25 and CRIT to 2, and plate
			// armor in slot 1 then lowers CRIT to 1.
			elena.equipment[0] = BelviriaItem.GetEquipmentData("ironSword");
			elena.GenerateAttributeFromEquipment();
			Assert.Equal(25, elena.attributes[BelviriaAttribute.ATK].eqValue);
			Assert.Equal(2, elena.attributes[BelviriaAttribute.CRIT].eqValue);
			elena.equipment[1] = BelviriaItem.GetEquipmentData("plateArmor");
			elena.GenerateAttributeFromEquipment();
			Assert.Equal(1, elena.attributes[BelviriaAttribute.CRIT].eqValue);
		}

		[Fact]
		public void EncoderRoundTrip() {
			BelviriaEncrypt enc = new BelviriaEncrypt();
			// Six values of 305 should decode back to their sum, 1830, and encoding the decoded
			// object again should give the same string.
			for(int i = 0; i < 6; i++) enc.AddValue(305);
			string coded = enc.GetEncryptedData();
			BelviriaEncrypt back = new BelviriaEncrypt();
			back.DecryptData(coded);
			Assert.Equal(6 * 305, back.GetValue());
			Assert.Equal(coded, back.GetEncryptedData());
		}
	}
}
