/*
 * Runs the skill menu. Init builds one row per non-Item entry in BelviriaSkill.allSkillData, and
 * selecting a row through SkillTriggered fills in the name, the description and the upgrade and
 * shortcut buttons. SkillTriggered stores the selected skill, which OnUpgrade, OnSkillUpgrade and
 * InsertSkill then use. Learning or upgrading a skill takes gold after a confirmation dialog and
 * saves. A first learn of a non-passive skill leads to a prompt that opens the shortcut panel.
 * Update drives three timers: the panel fade-in, a one-time row animation and the delayed learn
 * prompt. OnShortcutBack writes the slot layout back into user data.
 */
using UnityEngine;
using System.Collections.Generic;

public class BelviriaMenuSkill : BelviriaMenu
{
	/// <summary>
	/// Assigned in both Awake and Show, so it refers to whichever instance woke up or was shown
	/// most recently.
	/// </summary>
	public static BelviriaMenuSkill core;
	
	/// <summary>
	/// Placeholder tokens in a skill's attributeDesc. GenerateAttributeDesc replaces all of them
	/// except M_NAME.
	/// </summary>
	public const string M_COOLDOWN = "%cd%";
	public const string M_CASTTIME = "%ct%";
	public const string M_DAMAGE = "%d%";
	public const string M_DAMAGE_PERCENTAGE = "%dp%";
	public const string M_INFLICT_DURATION = "%id%";
	public const string M_DAMAGE_OVER_TIME = "%dot%";
	public const string M_CHANCE = "%ch%";
	public const string M_NAME = "%n%";
	
	public UIGrid rootViewParent;
	public BelviriaInGameItem skillRoot;
	protected bool initialized = false;
	
	public UILabel skillNameLabel;
	public UILabel skillDescLabel;
	
	protected BelviriaInGameSkill curSelectedSkill;
	protected BelviriaSkillData currentSelectedSkillData;
	
	public UIScrollView skillPanel;
	
	public GameObject rightContainer;
	public GameObject skillControllerContainer;
	
	public BelviriaGameController gameController;
	
	public UIPanel controllerRootPanel;
	
	public UIPanel controllerPanel;
	/// <summary>
	/// The shortcut panel fades in over showControlDelay seconds while controlAnimating is set.
	/// </summary>
	protected float showControlElapsed = 0f;
	protected float showControlDelay = 0.3f;
	protected bool controlAnimating = false;
	
	public UISprite upgradeButton;
	public UILabel upgradeLabel;
	
	public UISprite shortcutButton;
	public UILabel shortcutLabel;
	
	protected AnimationCurve curve;
	
	/// <summary>
	/// prepareElapsed is never reset here, so Animate runs once, 0.2 seconds after this object
	/// starts updating.
	/// </summary>
	private float prepareElapsed = 0f;
	private float prepareDelay = 0.2F;
	
	protected List<BelviriaInGameSkill> allList = new List<BelviriaInGameSkill>();
	
	private Vector3 oneScale = Vector3.one;
	
	/// <summary>
	/// While this is set, OnUpgrade, OnSkillUpgrade and OnShortcut return at once. Update clears it
	/// when the learn prompt opens.
	/// </summary>
	private bool learnDialog = false;
	private float dialogElapsed = 0f;
	private float dialogDelay = 0.1f;
	
	public override void Awake()
	{
		base.Awake();
		core = this;
		Init();
	}
	
	protected override void Update()
	{
		base.Update();
		// Ramps both panels' alpha together. For example, at 0.15 of 0.3 seconds the alpha is 0.5,
		// and at the end it snaps to exactly 1.
		if(controlAnimating && showControlElapsed < showControlDelay)
		{
			showControlElapsed += Time.deltaTime;
			controllerPanel.alpha = (showControlElapsed/showControlDelay);
			controllerRootPanel.alpha = controllerPanel.alpha;
			if(showControlElapsed >= showControlDelay)
			{
				controllerPanel.alpha = 1;
				controllerRootPanel.alpha = 1;
				controlAnimating = false;
			}
		}
		
		if(prepareElapsed < prepareDelay)
		{
			prepareElapsed += Time.deltaTime;
			if(prepareElapsed >= prepareDelay)
			{
				Animate();
			}
		}
		
		if(learnDialog && dialogElapsed < dialogDelay)
		{
			dialogElapsed += Time.deltaTime;
			if(dialogElapsed >= dialogDelay)
			{
				// OnShortcut is the OK callback of this prompt.
				BelviriaDialogController.core.AddDialog(2, "Learned New Skill", "Do you want to set the Skill in Shortcut?", 2, OnShortcut, null, "OK", "Cancel");
				// Cleared on the same frame the prompt opens, so OnShortcut's learnDialog guard
				// does not block the OK callback.
				learnDialog = false;
			}
		}
	}
	
	public void DisableUpgradeButton()
	{
		// The grey color doubles as the disabled state, so calling this again does nothing.
		if(upgradeButton.color == Color.grey)
			return;
		upgradeButton.color = Color.grey;
		upgradeLabel.color = Color.grey;
		upgradeButton.GetComponent<UIButtonScale>().enabled = false;
		upgradeButton.GetComponent<UIButtonMessage>().enabled = false;
	}

	public void DisableShortcutButton()
	{
		if(shortcutButton.color == Color.grey)
			return;
		shortcutButton.color = Color.grey;
		shortcutLabel.color = Color.grey;
		shortcutButton.GetComponent<UIButtonScale>().enabled = false;
		shortcutButton.GetComponent<UIButtonMessage>().enabled = false;
	}
	
	public void EnableUpgradeButton()
	{
		// White doubles as the enabled state. The label gets a green tint, not white.
		if(upgradeButton.color == Color.white)
			return;
		upgradeButton.color = Color.white;
		upgradeLabel.color = new Color32(103,255,123,255);
		upgradeButton.GetComponent<UIButtonScale>().enabled = true;
		upgradeButton.GetComponent<UIButtonMessage>().enabled = true;
	}
	
	public void EnableShortcutButton()
	{
		if(shortcutButton.color == Color.white)
			return;
		shortcutButton.color = Color.white;
		shortcutLabel.color = new Color32(103,255,123,255);
		shortcutButton.GetComponent<UIButtonScale>().enabled = true;
		shortcutButton.GetComponent<UIButtonMessage>().enabled = true;
	}

	public string GenerateAttributeDesc(BelviriaSkillData skillData, int level, BelviriaSkill skill = null)
	{
		string desc = skillData.attributeDesc;
		// Scales the damage linearly from the initial value. For example, an initialValue of 50,
		// an upgradeRatio of 0.1 and level 3 give 50 + 2 * 0.1 * 50 = 60, and level 1 gives the
		// initial value.
		int damage = (int)(skillData.initialValue + ((level - 1)*skillData.upgradeRatio*skillData.initialValue));
		desc = desc.Replace(M_DAMAGE, damage.ToString());
		// The damage-over-time token is always shown as 0.
		desc = desc.Replace(M_DAMAGE_OVER_TIME, "0");
		desc = desc.Replace(M_CASTTIME, skillData.castingTime.ToString());
		desc = desc.Replace(M_COOLDOWN, skillData.coolingDown.ToString());
		// The damage percentage uses the same computed number with a % sign added.
		desc = desc.Replace(M_DAMAGE_PERCENTAGE, damage.ToString() +"%");
		desc = desc.Replace(M_CHANCE, skillData.chance.ToString()+"%");
		desc = desc.Replace(M_INFLICT_DURATION, skillData.effectDuration.ToString());
		return desc;
	}
	
	public override void Init()
	{
		// The guard keeps repeated Init calls from adding duplicate rows.
		if(!initialized)
		{
			curve = BelviriaMenuController.core.inGameItemAnimationCurve;
			initialized = true;
			int cnt = BelviriaSkill.allSkillData.Count;
			for(int i = 0; i < cnt; i++)
			{
				BelviriaSkillData skillData = BelviriaSkill.allSkillData[i];
				// Item entries get no row.
				if(skillData.type == "Item")
					continue;
				GameObject skill = NGUITools.AddChild(rootViewParent.gameObject, skillRoot.gameObject);
				skill.layer = 14;
				skill.name = "Skill" + skillData.id;
				// The y offset uses the index in allSkillData, so each skipped Item entry still
				// takes up a 100-unit step.
				skill.transform.localPosition = new Vector3(0,-i * 100, 0);
				skill.transform.localScale = Vector3.one;
				BelviriaInGameSkill curSkill = skill.GetComponent<BelviriaInGameSkill>();
				curSkill.SetSkill(skillData);
				curSkill.menuSkillController = this;
				allList.Add(curSkill);
				curSkill.UpdateValue();
			}
		}
	}
	
	public override void UpdateValue()
	{
		base.UpdateValue();
		
		int cnt = allList.Count;
		for(int i = 0; i < cnt; i++)
		{
			BelviriaInGameSkill skill = allList[i];
			skill.UpdateValue();
		}
	}
	
	public virtual void OnUpgrade()
	{
		if(learnDialog)
			return;
		BelviriaResource.instance.PlayOKSound();
		string desc = "Upgrade";
		// Level 0 means not yet learned, so the prompt says "Learn" in place of "Upgrade".
		if(currentSelectedSkillData.Level == 0)
			desc = "Learn";
		BelviriaDialogController.core.AddDialog(2, "Confirmation Dialog",desc +" this Skill for "+ currentSelectedSkillData.GetPrice() +" Gold?" , 2, OnSkillUpgrade, null, "OK", "Cancel");
	}
	
	protected virtual void OnSkillUpgrade()
	{
		if(learnDialog)
			return;
		
		// The player may spend their gold down to exactly zero.
		if(currentSelectedSkillData.GetPrice() <= BelviriaUserData.core.userGold)
		{
			BelviriaUserData.core.userGold -= currentSelectedSkillData.GetPrice();
			// The price is deducted before the level goes up, so the gold taken matches the price
			// shown in the dialog.
			currentSelectedSkillData.Level += 1;
			UpdateValue();
			// Runs after UpdateValue so the description and buttons show the new level and the
			// next price.
			SkillTriggered(currentSelectedSkillData, curSelectedSkill);
			BelviriaResource.instance.PlayBuyThings();
			BelviriaUserData.core.SaveUserData();
			BelviriaUserData.core.SaveSkill();
			BelviriaUIParticleController.core.ShowUpgradeParticle(curSelectedSkill.icon.transform.position);
			BelviriaServiceAnalytic.core.Log("SkillUpgrade_"+currentSelectedSkillData.id);
			// Only the first learn of a non-passive skill schedules the shortcut prompt, which
			// Update shows 0.1 seconds later.
			if(currentSelectedSkillData.Level == 1 && currentSelectedSkillData.type != "Passive")
			{
				learnDialog = true;
				dialogElapsed = 0;
			}
		}
		else
		{
			BelviriaDialogController.core.AddDialog(2, "Game Dialog", "You don't have enough Gold to Upgrade the Skill.", 1, null, null, "OK", "Cancel");
		}
	}
	
	public void OnShortcut()
	{
		if(learnDialog)
			return;
		// Hides the right-hand details and shows the slot controller. The controller starts fully
		// transparent, and Update fades it in.
		BelviriaMenuController.core.controllerShowing = true;
		rightContainer.SetActive(false);
		skillControllerContainer.SetActive(true);
		NGUITools.SetActive(controllerRootPanel.gameObject, true);
		gameController.ReInitItems();
		controllerPanel.alpha = 0;
		
		controllerRootPanel.alpha = 0;
		showControlElapsed = 0;
		controlAnimating = true;
		BelviriaResource.instance.PlayOKSound();
		BelviriaMenuController.core.ReinitGesture();
	}
	
	public void OnShortcutBack()
	{
		BelviriaMenuController.core.controllerShowing = false;
		BelviriaResource.instance.PlayCancelSound();
		DefaultMode();
		controllerRootPanel.alpha = 0;
		NGUITools.SetActive(controllerRootPanel.gameObject, false);
		// Persists the slots when the controller is closed, so the changes made while it was open
		// are saved.
		SaveGameSkill();
	}
	
	protected void SaveGameSkill()
	{
		Debug.Log("Saving Game Skill !!");
		if(gameController != null)
		{
			int cnt = gameController.skillBlocks.Count;
			string savedSkills = string.Empty;
			for(int i = 0;  i < cnt; i++)
			{
				BelviriaSkillBlock block = gameController.skillBlocks[i];
				if(block.skillData != null)
				{
					// An empty slot is stored as the literal "empty".
					BelviriaUserData.core.elena.gameSkill[i] = block.skillData.id;
					savedSkills += block.skillData.id+",";
				}
				else
				{
					BelviriaUserData.core.elena.gameSkill[i] = "empty";
					savedSkills += "empty,";
				}
			}
			savedSkills = savedSkills.Substring(0, savedSkills.Length-1);
			BelviriaUserData.core.SaveGameSkillData();
		}
	}
	
	public void DefaultMode()
	{
		rightContainer.SetActive(true);
		skillControllerContainer.SetActive(false);
	}
	
	public virtual void InsertSkill(BelviriaSkillBlock block)
	{
		// Does nothing until a skill has been selected through SkillTriggered.
		if(currentSelectedSkillData == null)
			return;
		Debug.Log("Inserting Skill "+ currentSelectedSkillData.id +" in Slot "+ block.index);
		if(gameController != null)
		{
			bool found = false;
			int cnt = gameController.skillBlocks.Count;
			
			// Removes the selected skill from whichever slot currently holds it, so placing it
			// moves it instead of copying it.
			for(int i =0; i < cnt; i++)
			{
				BelviriaSkillBlock slotBlock = gameController.skillBlocks[i];
				if(slotBlock.skillData != null)
				{
					if(slotBlock.skillData.id == currentSelectedSkillData.id)
					{
						found = true;
						slotBlock.RemoveSkill();
						break;
					}
				}
			}
		}
		if(block.skillData != null)
		{
			// If the target slot still holds this same skill, nothing more is done. Otherwise its
			// current skill is removed before the new one is set.
			if(block.skillData.id == currentSelectedSkillData.id)
			{
				return;
			}
			else
				block.RemoveSkill();
		}
		block.SetSkill(currentSelectedSkillData.id);
		BelviriaResource.instance.PlayOKSound();
	}
	
	private void AddCastAndCoolDown(UILabel label, BelviriaSkillData skill)
	{
		float cast = skill.GetCastTime();
		float cool = skill.GetCoolDown();
		
		string castText = string.Empty;
		string coolText = string.Empty;
		// Adds a plural "s" only above 1. For example, 1 shows "1 Second" and 1.5 shows "1.5
		// Seconds".
		if(cast > 1)
			castText = "s";
		if(cool > 1)
			coolText = "s";
		
		
		// A cast time of zero or below shows as Instant. The [00FF00]...[-] tags color the text
		// green in the label.
		if(cast > 0)
			label.text += "\n\n[00FF00]Cast Time : "+ cast +" Second"+castText+"[-]";
		else
			label.text += "\n\n[00FF00]Cast Time : Instant[-]";
		
		label.text += "\n[00FF00]Cool Down : "+ cool +" Second"+coolText+"[-]";
	}

	public virtual void SkillTriggered(BelviriaSkillData skill, BelviriaInGameSkill skillCont)
	{
		// Ignored while the menu controller is on the SHOP index.
		if(BelviriaMenuController.core.currentIndex == BelviriaMenuController.SHOP)
			return;
		if(curSelectedSkill != null)
			curSelectedSkill.Deselected();
		
		skillNameLabel.text = skill.name;
		skillDescLabel.text = skill.desc;
		
		// An unlearned skill shows its level-1 figures and always shows a price. A learned skill
		// shows its current-level figures and shows a price only below MaxLevel.
		if(skill.Level == 0)
		{
			if(skill.attributeDesc != string.Empty)
				skillDescLabel.text += "\n\n[00FF00]"+GenerateAttributeDesc(skill, 1) +"[-]";
			
			if(skill.type != "Passive")
				AddCastAndCoolDown(skillDescLabel, skill);
			skillDescLabel.text += "\n\n[FFFF00]Price : "+ skill.GetPrice() + " Gold[-]";
		}
		else
		{
			if(skill.attributeDesc != string.Empty)
				skillDescLabel.text += "\n\n[00FF00]"+GenerateAttributeDesc(skill, skill.Level) +"[-]";
			
			if(skill.type != "Passive")
				AddCastAndCoolDown(skillDescLabel, skill);
			if(skill.Level < skill.MaxLevel)
				skillDescLabel.text += "\n\n[FFFF00]Price : "+ skill.GetPrice() + " Gold[-]";
		}
		currentSelectedSkillData = skill;
		if(BelviriaGameData.showLogs)
			Debug.Log("Selected "+currentSelectedSkillData.id);
		curSelectedSkill = skillCont;
		curSelectedSkill.Selected();

		// Passive or unlearned skills cannot be put in a shortcut slot.
		if(skill.type == "Passive" || skill.Level == 0)
			DisableShortcutButton();
		else 
			EnableShortcutButton();

		// When in-app purchase is enabled, skills with reqLevel 15 or more also need a prior
		// purchase. Every skill also needs the player's level to reach reqLevel and must be below
		// MaxLevel.
		if(skill.reqLevel >= 15 && BelviriaGameData.InAppPurchase)
		{
			if(BelviriaUserData.core.AlreadyBuyIAP() && skill.Level < skill.MaxLevel && BelviriaUserData.core.elena.Level >= skill.reqLevel)
				EnableUpgradeButton();
			else
				DisableUpgradeButton();
		}
		else
		{
			if(skill.Level < skill.MaxLevel && BelviriaUserData.core.elena.Level >= skill.reqLevel)
				EnableUpgradeButton();
			else
				DisableUpgradeButton();
		}
		
		if(skill.Level == 0)
			upgradeLabel.text = "Learn";
		else
			upgradeLabel.text = "Upgrade";
	}
	
	protected void Animate()
	{
		// Animates only the first four rows, so allList must hold at least four entries. Each row
		// gets its current position, a copy with x set to 0, and a delay of 0.1 seconds per row.
		int cnt = 4;
		for(int i = 0; i < cnt; i++)
		{
			BelviriaInGameSkill skill = allList[i];
			Vector3 target = skill.transform.localPosition;
			Vector3 init = target;
			init.x = 0;
			skill.Animate(0.5f, target, init, i*0.1f, curve);
		}
	}
	
	public override void Show ()
	{
		core = this;
		base.Show ();
		DefaultMode();
		UpdateValue();
		skillPanel.ResetPosition();
		// Always selects the first row, so allList must not be empty.
		SkillTriggered(allList[0].skillData, allList[0]);
	}
}
