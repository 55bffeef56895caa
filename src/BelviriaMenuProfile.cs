/*
 * Profile page that copies the character's level, experience and modified attributes into labels,
 * and picks a rank title from fixed level thresholds built in Init. Init must run before
 * UpdateValue, since that is where the title table is created.
 */
using UnityEngine;

public class BelviriaMenuProfile : BelviriaMenu
{
		public UILabel level;
		public UILabel title;
		public UILabel exp;

		public UILabel attack;
		public UILabel defense;
		public UILabel hp;
		public UILabel mana;
		public UILabel critical;

		private BelviriaTitles hTitle;
		
		private bool inited;

		public override void Init()
		{
				if(inited)
						return;
		
				inited = true;
		
				hTitle = new BelviriaTitles();
		
				hTitle.AddTitle("Rookie Swordman", 1);
				hTitle.AddTitle("Apprentice Swordman", 5);
				hTitle.AddTitle("Advance Sword Mage", 10);
				hTitle.AddTitle("Veteran Sword Mage", 15);
				hTitle.AddTitle("Sword Mage Master", 20);
				hTitle.AddTitle("Sword Mage Legend", 25);
				hTitle.AddTitle("Force Bender", 30);
		}
		
		public override void UpdateValue ()
		{
				base.UpdateValue ();
		
				if (BelviriaUserData.core.elena != null) {
						BelviriaElena data = BelviriaUserData.core.elena;
			
						// Experience shows as current over the amount that GetCurEXP gives for
						// this level.
						int level = data.Level;
						this.level.text = level.ToString ();
						this.exp.text = data.Exp + "/" + BelviriaGameData.GetCurEXP (level);
						this.title.text = hTitle.GetTitle (level);
			
						attack.text = data.attributes [BelviriaAttribute.ATK].GetModifiedValue ().ToString ();
						critical.text = data.attributes [BelviriaAttribute.CRIT].GetModifiedValue ().ToString ();
						hp.text = data.attributes [BelviriaAttribute.HP].GetModifiedValue ().ToString ();
						mana.text = data.attributes [BelviriaAttribute.MP].GetModifiedValue ().ToString ();
						defense.text = data.attributes [BelviriaAttribute.DEF].GetModifiedValue ().ToString ();
			
				}
		}

		public override void Show ()
		{
				base.Show ();

				UpdateValue ();
		}

		/// <summary>
		/// Serves as both the title table and each entry; only the outer instance uses its list.
		/// </summary>
		public class BelviriaTitles
		{
				private string name;
				private int level;
		
				private System.Collections.Generic.List<BelviriaTitles> titles = new System.Collections.Generic.List<BelviriaTitles> ();
		
				public void AddTitle (string name, int level)
				{
						BelviriaTitles title = new BelviriaTitles ();
			
						title.name = name;
						title.level = level;
			
						titles.Add (title);
		
				}

				/// <summary>
				/// Scans from the last added title backwards and returns the first threshold at or
				/// below level, so titles must be added in rising order. Example: level 12 skips
				/// 30, 25, 20 and 15 and returns "Advance Sword Mage"; level 0 gives an empty
				/// string.
				/// </summary>
				public string GetTitle (int level)
				{
						int max = titles.Count;
		
						for (int i = max - 1; i >= 0; i--) {
								BelviriaTitles title = titles [i];
								if (level >= title.level) {
										return title.name;
								}
						}
		
						return string.Empty;
				}
		}

}
