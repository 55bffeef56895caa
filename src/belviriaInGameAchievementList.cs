/*
 * Displays one achievement row: the name in blue, a yellow progress count when the target is
 * positive, the description, and a done indicator. SetAchievement fills it from the data once, and
 * UpdateValue later pulls current progress from BelviriaUserData.core according to the achievement
 * type and writes it back into the shared data object.
 */
using UnityEngine;

public class BelviriaInGameAchievementList : BelviriaInGameItem
{
    public UISprite bg;
    public UILabel DoneIndicator;
    public UILabel acvName;
    public UILabel acvDesc;
    public int idx = 0;
    public bool selected = false;

    public BelviriaInGameAchievement acvController;
    public BelviriaAchievementData acvData;

    /// <summary>
    /// NGUI colour tags; closeTag ends the latest colour, so each coloured span is wrapped in a
    /// pair.
    /// </summary>
    private string blueColor = "[81c5ff]";
    private string yellowColor = "[e8f892]";
    private string closeTag = "[-]";

    private string frameName = "achivementPanel";

    public void SetAchievement(BelviriaAchievementData acv)
    {
        acvName.text = blueColor + acv.name + closeTag;
        // With target 10 and current 3 the name reads "name (3/10)", the count in yellow.
        if (acv.targetValue > 0)
            acvName.text += " " + yellowColor + "(" + acv.currentValue + "/" + acv.targetValue + ")" + closeTag;

        acvDesc.text = acv.desc;
        acvData = acv;
    }

    public void Enable()
    {
        DoneIndicator.gameObject.SetActive(true);
    }

    public void Disable()
    {
        DoneIndicator.gameObject.SetActive(false);
    }

    public override void UpdateValue()
    {
        if (acvData == null)
            return;

        // The name is rebuilt from scratch so the progress suffix is not appended twice.
        acvName.text = blueColor + acvData.name + closeTag;

        // The type checks are independent; a type matching none of the four leaves currentValue as
        // it was. The value is written into acvData itself.
        if (acvData.type == "Kill")
        {
            acvData.currentValue = BelviriaUserData.core.killCount;
        }

        if (acvData.type == "Combo")
        {
            acvData.currentValue = BelviriaUserData.core.MaxCombo;
        }

        if (acvData.type == "Level")
        {
            acvData.currentValue = BelviriaUserData.core.elena.Level;
        }

        if (acvData.type == "Critical")
        {
            acvData.currentValue = BelviriaUserData.core.MaxCritical;
        }

        // With targetValue 100 and killCount 37 a "Kill" achievement shows "name (37/100)".
        if (acvData.targetValue > 0)
            acvName.text += " " + yellowColor + "(" + acvData.currentValue + "/" + acvData.targetValue + ")" + closeTag;

        // The done indicator follows the collected flag on every refresh.
        if (acvData.collected)
            Enable();
        else
            Disable();


        acvDesc.text = acvData.desc;
    }
}
