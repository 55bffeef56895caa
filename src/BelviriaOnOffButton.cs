/*
 * Tints the sprite and label white or grey by selection state, and forwards its type string to the
 * assigned option controller when clicked while unselected.
 */
using UnityEngine;

public class BelviriaOnOffButton : MonoBehaviour
{
	public string type;
	public UILabel label;
	private bool selected;
	private UISprite sprite;
	public BelviriaMenuOption optionController;

	void Awake()
	{
		sprite = GetComponent<UISprite>();
	}
	
	public void SetOptionController(BelviriaMenuOption controller)
	{
		optionController = controller;
	}

	public void SetSelected(bool cond)
	{
		// SetSelected can be called before Awake has cached the sprite, so it fetches it here.
		if (sprite == null) {
			sprite = GetComponent<UISprite> ();
		}
		if (cond) {
			sprite.color = Color.white;
			label.color = Color.white;
		} else
		{
			sprite.color = Color.grey;
			label.color = Color.grey;
		}

		selected = cond;
	}

	public void OnClick()
	{
		// A click on the already selected button does nothing.
		if (selected)
		{
			return;
		}
		
		if (optionController != null) {
			optionController.OptionTriggered (type);
		}
	}
	
}
