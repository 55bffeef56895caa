/*
 * One equipment slot in the equipment menu: SetEquipment fills its name, description and icon,
 * Selected and Deselected swap the frame sprite, and a click passes the slot and its data to
 * eqMenuController.EqTriggered.
 */
using UnityEngine;

public class BelviriaInGameEq : BelviriaInGameItem
{
    public BelviriaGameData.EQUIMENT_TYPE eqType;
    public UISprite bg;
    public UISprite icon;
    public UILabel eqName;
    public UILabel eqDesc;
    public int idx = 0;
    public bool selected = false;

    public BelviriaMenuEquipment eqMenuController;
    public BelviriaEquipmentData equipment;

    private string frameName = "eqFrame1";

    public void SetEquipment(BelviriaEquipmentData eq)
    {
        // A null equipment shows "Empty" and returns early, leaving the icon sprite and the
        // equipment field as they were.
        if (eq == null)
        {
            eqName.text = "Empty";
            eqDesc.text = string.Empty;
            return;
        }

        eqName.text = eq.name;
        eqDesc.text = eq.attDesc;
        // The icon sprite is looked up as "icon_" plus the equipment id, sized to the sprite, then
        // scaled to 90%.
        icon.spriteName = "icon_" + eq.id;
        icon.MakePixelPerfect();
        icon.transform.localScale = new Vector3(0.9f, 0.9f, 1);
        equipment = eq;
    }

    public void Selected()
    {
        // The selected frame is frameName + "ON", that is "eqFrame1ON".
        bg.spriteName = frameName + "ON";
    }

    public void Deselected()
    {
        bg.spriteName = frameName;
    }

    public void OnClick()
    {
        // Without a controller a click does nothing, not even the sound.
        if (eqMenuController != null)
        {
            eqMenuController.EqTriggered(equipment, this);
            BelviriaResource.instance.PlayHoverSound();
        }
    }
}
