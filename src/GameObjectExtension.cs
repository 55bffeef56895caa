/*
 * Lets any GameObject call NGUITools.SetActive as an extension method.
 */
using UnityEngine;

public static class GameObjectExtension {
	public static void NGUISetActive(this GameObject go, bool state) {
		NGUITools.SetActive(go, state);
	}
}
