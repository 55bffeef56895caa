/*
 * Manages one battle-screen slot: SetSkill loads a skill prefab as a child and fills in the icon
 * or item count, and RemoveSkill tears it down. The coolDown sprite's fillAmount shows the
 * greyed-out state, where 1 covers the slot and 0 clears it. SetCoolDown starts a timer that
 * Update drains each frame. DisableSkill and EnableSkill, driven by silence or item count, pin the
 * overlay full or clear it.
 */
using UnityEngine;

public class BelviriaSkillBlock : BelviriaBlock
{
    public BelviriaSkill skill;
    public BelviriaSkillData skillData;
    public UISprite coolDown;
    public UISprite skillIcon;
    public UISprite silenceIcon;
    public UILabel skillLabel;

    /// <summary>
    /// Cooldown timer state: curCoolDown is the length in seconds, and Update counts
    /// coolDownElapsed up from zero.
    /// </summary>
    public bool IsCoolDown = false;
    float coolDownElapsed = 0f;
    public float curCoolDown = 0f;
    public int index = -1;
    public bool IsDisabled = false;
    public bool Silenced = false;

    public override void SetItem(BelviriaEntity _item)
    {
        base.SetItem(_item);
    }

    /// <summary>
    /// Does nothing while disabled, so no timer starts on a greyed-out slot.
    /// </summary>
    public void SetCoolDown(float coolDownDelay)
    {
        if (IsDisabled)
            return;

        curCoolDown = coolDownDelay;
        coolDownElapsed = 0f;
        IsCoolDown = true;

        coolDown.fillAmount = 1;
    }

    public void SetSilence(bool cond)
    {
        // Item slots and empty slots ignore silence. Lifting silence re-enables the slot and asks
        // the controller to recheck which skills can be used.
        if (skillData != null && skillData.type != "Item")
        {
            NGUITools.SetActive(silenceIcon.gameObject, cond);
            Silenced = cond;
            if (cond)
            {
                DisableSkill();
            }
            else
            {
                EnableSkill();

                BelviriaGamePlay.instance.gameController.CheckSkillUsage();
            }
        }
    }

    public void ResetItemCount()
    {
        if (skillData != null && skillData.type == "Item")
        {
            skillLabel.text = "x" + skillData.count;

            if (skillData.count == 0)
                DisableSkill();
            else
                EnableSkill();
        }
    }

    public void DisableSkill()
    {
        IsDisabled = true;
        coolDown.fillAmount = 1;
    }

    public void EnableSkill()
    {
        IsDisabled = false;
        coolDown.fillAmount = 0;
    }

    public void ReInitAllSkillData()
    {
        if (skill != null)
        {
            skill.InitializeData(skill);
        }
    }

    public void SetSkill(string name)
    {
        // Data is fetched before RemoveSkill runs, so clearing skillData there does not lose it.
        // If no prefab exists under Skill/, the old skill object stays, but the icon and data
        // below are still replaced.
        var data = BelviriaSkill.GetSkillData(name);
        BelviriaSkill newSkill = null;
        var prefab = Resources.Load("Skill/" + name) as GameObject;
        if (prefab != null)
        {                      

            if (skill != null)
                RemoveSkill();

            newSkill = NGUITools.AddChild(gameObject, prefab).GetComponent<BelviriaSkill>();
            newSkill.id = name;
            newSkill.name = name;
            newSkill.entName = name;
            
            newSkill.InitializeData(newSkill);

            skill = newSkill;
            skill.rootTransform = prefab.transform;
            skill.IsCoolDown = false;

            newSkill.SetStanby();
        }
            
        if (skillIcon != null)
        {
            skillData = data;
            skillIcon.spriteName = data.id;
            if (data.type != "Item")
            {
                skillIcon.MakePixelPerfect();
                NGUITools.SetActive(skillLabel.gameObject, false);
            }
            else
            {
                // Items use a fixed 71 by 71 icon with an x-prefixed count label. Other skills
                // take the sprite's native size and hide the label.
                skillIcon.width = 71;
                skillIcon.height = 71;
                NGUITools.SetActive(skillLabel.gameObject, true);
                skillLabel.text = "x" + data.count;
            }

            NGUITools.SetActive(skillIcon.gameObject, true);
            
        }

        
    }

    public void RemoveSkill()
    {
        if (skill != null)
        {
            NGUITools.Destroy(skill.gameObject);
            skill = null;
            // Lets Unity unload assets no longer referenced once the instance is destroyed.
            Resources.UnloadUnusedAssets();
        }

        skillLabel.text = string.Empty;
        NGUITools.SetActive(skillIcon.gameObject, false);
        skillData = null;
    }

    void Update()
    {
        if(IsCoolDown)
        {
            coolDownElapsed += Time.deltaTime;

            // The fill falls linearly: with curCoolDown 4 and 1 second elapsed, it is 1 - 1/4 =
            // 0.75.
            if (!IsDisabled && !Silenced)
                coolDown.fillAmount = 1 - coolDownElapsed / curCoolDown;
            else
                coolDown.fillAmount = 1;

            if (coolDownElapsed >= curCoolDown)
            {
                IsCoolDown = false;

                // At expiry the overlay clears only if the slot is neither disabled nor silenced.
                if (!IsDisabled && !Silenced)
                    coolDown.fillAmount = 0;
                else
                    coolDown.fillAmount = 1;
            }

        }

        // Resets the slot to world up each frame to keep it upright.
        if (transform.up != Vector3.up)
        {
            transform.up = Vector3.up;
        }
    }
}
