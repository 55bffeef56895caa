/*
 * In-game item shop built on the skill menu. It lists only entries of type "Item" from
 * BelviriaSkill.allSkillData, shows their name, description and price when picked, and buys them
 * with gold after a confirmation dialog; entries in the "cash" category open the in-app purchase
 * window instead. When the menu controller is on its skill page, selection falls back to the skill
 * menu's own handling. Show makes this instance the static BelviriaMenuSkill.core, and a purchase
 * saves both user and item data.
 */
using UnityEngine;

public class BelviriaInGameShop : BelviriaMenuSkill
{
    public override void Init()
    {
        if (!initialized)
        {
            curve = BelviriaMenuController.core.inGameItemAnimationCurve;
            initialized = true;

            int max = BelviriaSkill.allSkillData.Count;
            int skillIndex = 0;

            // Without in-app purchase the last entry of allSkillData is left out of the scan.
            if (!BelviriaGameData.InAppPurchase)
                max--;

            for (int i = 0; i < max; i++)
            {
                BelviriaSkillData data = BelviriaSkill.allSkillData[i];
                if (data.type != "Item")
                    continue;

                GameObject tmpSkill = NGUITools.AddChild(rootViewParent.gameObject, skillRoot.gameObject);
                tmpSkill.layer = 14;
                tmpSkill.name = "Item" + data.id;
                // Rows use skillIndex, the count of items placed so far, not i, so skipped entries
                // leave no gaps: if entries 1 and 4 are items they land at y = 0 and y = -100.
                tmpSkill.transform.localPosition = new Vector3(0, (-skillIndex) * 100, 0);
                tmpSkill.transform.localScale = Vector3.one;
                skillIndex++;
                BelviriaInGameSkill tmpSkillItem = tmpSkill.GetComponent<BelviriaInGameSkill>();
                tmpSkillItem.SetSkill(data);
                tmpSkillItem.menuSkillController = this;
                allList.Add(tmpSkillItem);
                // Fills the owned count right away instead of waiting for the next refresh.
                tmpSkillItem.UpdateValue();
            }
        }
    }

    public override void SkillTriggered(BelviriaSkillData skill, BelviriaInGameSkill skillCont)
    {
        // On the skill page the shop defers entirely to the skill menu's own selection logic.
        if (BelviriaMenuController.core.currentIndex == BelviriaMenuController.SKILL)
        {
            base.SkillTriggered(skill, skillCont);
            return;
        }

        if (curSelectedSkill != null)
        {
            curSelectedSkill.Deselected();
        }

        // Premium items show the amount they grant after the name, for example "name x5".
        if (skill.category != "premiumItem")
        {
            skillNameLabel.text = skill.name;
        }
        else
        {
            skillNameLabel.text = skill.name + " x" + skill.initialValue;
        }

        skillDescLabel.text = skill.desc;

        // Premium descriptions have the M_DAMAGE and M_NAME placeholders filled with the amount
        // and the name.
        if (skill.category == "premiumItem")
        {
            skillDescLabel.text = skillDescLabel.text.Replace(M_DAMAGE, skill.initialValue.ToString());
            skillDescLabel.text = skillDescLabel.text.Replace(M_NAME, skill.name);
        }

        if (skill.attributeDesc != string.Empty)
        {
            skillDescLabel.text += "\n\n[00FF00]" + GenerateAttributeDesc(skill, 1, null) + "[-]";
        }

        // Ordinary items are priced in gold, premium items in dollars, and cash entries get no
        // price line.
        if (skill.category != "cash" && skill.category != "premiumItem")
        {
            skillDescLabel.text += "\n\n[FFFF00]Price : " + skill.price + " Gold[-]";
        }
        else if (skill.category == "premiumItem")
        {
            skillDescLabel.text += "\n\n[FFFF00]Price : $" + skill.price + "[-]";
        }

        currentSelectedSkillData = skill;
        curSelectedSkill = skillCont;
        curSelectedSkill.Selected();

        // The shortcut button is offered only when at least one is owned.
        if (skill.count <= 0)
        {
            DisableShortcutButton();
        }
        else
        {
            EnableShortcutButton();
        }

        // The buy button is enabled when gold covers the price, for example 150 gold against a
        // price of 120.
        if (BelviriaUserData.core.userGold >= skill.price)
        {
            EnableUpgradeButton();
        }
        else
        {
            DisableUpgradeButton();
        }
    }

    public override void Show()
    {
        base.Show();
        // Set after base.Show, so later uses of BelviriaMenuSkill.core reach the shop.
        BelviriaMenuSkill.core = this;
    }

    public override void OnUpgrade()
    {
        BelviriaResource.instance.PlayOKSound();

        // Non-cash entries ask for confirmation first; OnSkillUpgrade runs only when OK is chosen.
        if (currentSelectedSkillData.category != "cash")
        {
            BelviriaDialogController.core.AddDialog(
                2,
                "Confirmation Dialog",
                "Buy this Item for " + currentSelectedSkillData.price + " Gold?",
                2,
                OnSkillUpgrade,
                null,
                "OK", "Cancel");
        }
        else
        {
            BelviriaIAPController.core.OpenIAPWindow();
        }
    }

    protected override void OnSkillUpgrade()
    {
        // Gold is checked again because this runs at confirmation time: 500 gold and a price of
        // 120 leave 380 gold and one more in count.
        if (BelviriaUserData.core.userGold >= currentSelectedSkillData.price)
        {
            BelviriaUserData.core.userGold -= currentSelectedSkillData.price;
            currentSelectedSkillData.count++;
            // UpdateValue refreshes the list counts, then SkillTriggered redraws the detail panel
            // and re-evaluates both buttons for the new balance.
            UpdateValue();
            SkillTriggered(currentSelectedSkillData, curSelectedSkill);
            BelviriaResource.instance.PlayBuyThings();

            // The purchase is logged, then user and item data are both saved.
            BelviriaServiceAnalytic.core.Log("BuyItem_" + currentSelectedSkillData.id);
            BelviriaUserData.core.SaveUserData();
            BelviriaUserData.core.SaveItemData();
        }
        else
        {
            BelviriaDialogController.core.AddDialog(2, "Game Dialog", "You don't have enough Gold to buy this Item.", 1, null, null, "OK", "Cancel");
        }
    }
}
