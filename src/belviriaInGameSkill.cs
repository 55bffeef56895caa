/*
 * One row in the skill or item lists. SetSkill binds a BelviriaSkillData and places the icon,
 * UpdateValue rebuilds the name and short description from the skill's level or owned count and
 * shows or hides the lock image, and a click reports the row to
 * menuSkillController.SkillTriggered. Selected and Deselected swap the frame sprite.
 */
using UnityEngine;

public class BelviriaInGameSkill : BelviriaInGameItem
{
    public UISprite bg;
    public UISprite icon;
    public UILabel skillName;
    public UILabel skillDesc;
    public UISprite lockImg;
    public int idx = 0;
    public bool selected = false;

    public BelviriaMenuSkill menuSkillController;
    public BelviriaSkillData skillData;

    /// <summary>
    /// Last short description built by UpdateValue; SetSkill shows whatever it holds at that
    /// moment.
    /// </summary>
    public string shortDesc = string.Empty;

    private string frameName = "eqFrame1";

    public void SetSkill(BelviriaSkillData skill)
    {
        skillName.text = skill.name;
        skillDesc.text = shortDesc;
        icon.spriteName = skill.id;

        // Non-item icons sit at (-132, -1) at their sprite's own size; item icons keep their y and
        // are forced to 77 by 77.
        if (skill.type != "Item")
        {
            Vector3 pos = icon.transform.localPosition;
            pos.x = -132;
            pos.y = -1;
            icon.transform.localPosition = pos;
            icon.MakePixelPerfect();
        }
        else
        {
            Vector3 pos = icon.transform.localPosition;
            pos.x = -132;
            icon.transform.localPosition = pos;
            icon.width = 77;
            icon.height = 77;
        }
        skillData = skill;
    }

    public void Selected()
    {
        bg.spriteName = frameName + "ON";
    }

    public void Deselected()
    {
        bg.spriteName = frameName;
    }

    public void OnClick()
    {
        if (menuSkillController != null)
        {
            menuSkillController.SkillTriggered(skillData, this);
            BelviriaResource.instance.PlayHoverSound();
        }
    }

    public void Locked()
    {
        // Without in-app purchase this method never shows the lock image.
        if (!BelviriaGameData.InAppPurchase)
            return;

        // Toggles the lock image only when its state differs.
        if (!lockImg.gameObject.activeSelf)
            NGUITools.SetActive(lockImg.gameObject, true);
    }

    public void Unlocked()
    {
        if (lockImg.gameObject.activeSelf)
            NGUITools.SetActive(lockImg.gameObject, false);
    }

    public override void UpdateValue()
    {
        base.UpdateValue();
        if (skillData == null)
            return;

        string skillNameLabel = string.Empty;

        if (skillData.type != "Item")
        {
            string levelText = string.Empty;

            // A level 0 skill gets a grey name and shows its required level instead of a level
            // count.
            if (skillData.Level == 0)
            {
                skillDesc.color = Color.white;
                skillName.color = new Color32(156, 156, 156, 255);
                // The required level is red while the player is below it and yellow once reached.
                if (BelviriaUserData.core.elena.Level < skillData.reqLevel)
                {
                    levelText = "[FF0000]Required Level " + skillData.reqLevel + "[-]";
                }
                else
                {
                    levelText = "[FFFF00]Required Level " + skillData.reqLevel + "[-]";
                }
                // Skills required below level 15 stay unlocked; from 15 up they lock unless
                // AlreadyBuyIAP is true.
                if (skillData.reqLevel < 15 || BelviriaUserData.core.AlreadyBuyIAP())
                {
                    Unlocked();
                }
                else
                {
                    Locked();
                }
            }
            else
            {
                // A learned skill shows its progress, for example "Level (2/5)", in green.
                levelText = "Level (" + skillData.Level + "/" + skillData.MaxLevel + ")";
                skillDesc.color = Color.green;
                skillName.color = Color.white;
                Unlocked();
            }
            shortDesc = levelText;
        }
        else
        {
            // Ordinary items show how many are owned; cash and premium items just say "Premium
            // Item".
            if (skillData.category != "cash" && skillData.category != "premiumItem")
            {
                shortDesc = "You Have " + skillData.count + " Pcs";
            }
            else
            {
                shortDesc = "Premium Item";
            }
        }

        skillName.text = skillData.name;
        skillDesc.text = shortDesc + string.Empty + skillNameLabel;

        // Premium items show the amount they grant after the name, the same as in the shop's
        // detail panel.
        if (skillData.category == "premiumItem")
        {
            skillName.text += " x" + skillData.initialValue;
        }
    }
}
