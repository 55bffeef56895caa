/*
 * A touch-enabled behaviour holding a UI label and an unused init flag.
 */
using UnityEngine;

public class BelviriaLanguageConverter : BelviriaMonoBehaviour {

	public UILabel label;

	private bool initialized=false;
}
