/*
 * A menu icon button with a spinning background, a label that grows and recolours when selected,
 * and a faded copy of the icon that can play a shrinking flash. Awake captures the label's
 * designed colour, switches the label to its deselected look and builds the flash sprite as a
 * hidden child. Update spins the background and, while animateIcon is set, shrinks the flash until
 * it hides. Enable and Disable tint the button and toggle its UIButtonScale.
 */
using UnityEngine;

public class BelviriaInGameIcon : BelviriaInGameItem
{
    public UISprite bg;
    public UISprite icon;
    public UILabel label;

    private UISprite effect;
    /// <summary>
    /// Filled in Awake from the label's colour, so Selected can restore it.
    /// </summary>
    private Color32 normalLabel;
    private Color32 disableLabel = new Color32(184, 178, 88, 255);

    public int idx = 0;
    public bool selected = false;

    private float effectElapsed = 0;
    private float effectDelay = 0.25f;
    private float effectScale = 3;
    private bool animateIcon = false;


    /// <summary>
    /// Label font sizes for the selected and deselected states.
    /// </summary>
    private int enSize = 27;
    private int disSize = 24;

    private bool rotation = true;

    protected void Awake()
    {
        // Captured before the label is switched to the deselected look.
        normalLabel = label.color;
        label.color = disableLabel;
        label.fontSize = disSize;

        // The flash sprite copies the icon's atlas and sprite, draws one depth above it at 60%
        // alpha and starts hidden.
        GameObject effectObject = new GameObject("iconEffect");
        effectObject.AddComponent<UISprite>();
        effectObject.layer = 14;
        effectObject.transform.parent = transform;
        effect = effectObject.GetComponent<UISprite>();
        effect.atlas = icon.atlas;
        effect.spriteName = icon.spriteName;
        effect.depth = icon.depth + 1;
        effect.color = new Color(1, 1, 1, 0.6f);
        effect.MakePixelPerfect();
        // Position is set after parenting, so the flash overlaps the icon.
        effect.transform.position = icon.transform.position;
        NGUITools.SetActive(effect.gameObject, false);
        effectElapsed = 0;
    }

    private void Update()
    {
        // Spins the background clockwise at 30 degrees per second while rotation is true.
        if (rotation) bg.transform.Rotate(0, 0, -30 * Time.deltaTime);

        if (animateIcon && effectElapsed < effectDelay)
        {
            effectElapsed += Time.deltaTime;
            // Scale falls linearly from effectScale to 1 over effectDelay: at 0.125 s of 0.25 s it
            // is 3 - 0.5 * 2 = 2.
            float scale = effectScale - (effectElapsed / effectDelay) * (effectScale - 1);
            effect.transform.localScale = new Vector3(scale, scale, 1);
            if (effectElapsed >= effectDelay)
            {
                NGUITools.SetActive(effect.gameObject, false);
            }
        }
    }

    public void Enable()
    {
        bg.color = Color.white;
        icon.color = Color.white;
        // Needs a UIButtonScale on the same object; Disable turns it off so the button no longer
        // scales on press.
        GetComponent<UIButtonScale>().enabled = true;
    }

    public void Disable()
    {
        bg.color = Color.grey;
        icon.color = Color.grey;
        GetComponent<UIButtonScale>().enabled = false;
    }

    public void Selected()
    {
        label.color = normalLabel;
        label.fontSize = enSize;

        // Resetting the elapsed time makes Update play the flash again from full scale.
        if (animateIcon)
        {
            effect.transform.localScale = new Vector3(effectScale, effectScale, 1);
            NGUITools.SetActive(effect.gameObject, true);
            effectElapsed = 0;
        }
    }

    public void Deselected()
    {
        label.color = disableLabel;
        label.fontSize = disSize;
    }
}
