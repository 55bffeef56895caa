/*
 * Holds one product tile's id, labels, gold value and USD price, and passes clicks to the
 * controller's SetSelectedIAP.
 */
using UnityEngine;

public class BelviriaIAPItem : MonoBehaviour {
	public string id;

	public UISprite bg;
	public UILabel name;
	public UILabel price;

	public double usd;
	public int value;

	public void SetItem(string id, string name, string price)
	{
		this.id = id;
		this.name.text = name;
		this.price.text = price;
	}

	void OnClick()
	{
		BelviriaIAPController.core.SetSelectedIAP(this);
	}
}
