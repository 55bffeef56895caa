// Stand-in for the NGUI plugin (UI widgets): labels keep their text, sprites their name and fill,
// panels their alpha; UIButtonMessage sends its functionName to its target on OnClick, which is
// how the inspector's button handlers are reached; NGUITools.AddChild clones a prefab under a
// parent. No drawing.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public int depth;
	public int width = 100, height = 100;
	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}
	public void MakePixelPerfect() { }
}

public class UILabel : UIWidget {
	[SerializeField] string mText = string.Empty;
	public int fontSize = 16;
	public string text {
		get { return mText; }
		set { mText = value ?? string.Empty; }
	}
}

public class UIAtlas : MonoBehaviour { }

public class UISprite : UIWidget {
	public string spriteName = string.Empty;
	public float fillAmount = 1f;
	public UIAtlas atlas;
}

public class UITexture : UIWidget {
}

public class UIPanel : MonoBehaviour {
	public float alpha = 1f;
	public int depth;
}

public class UIGrid : MonoBehaviour {
}

public class UIScrollView : MonoBehaviour {
	public void ResetPosition() { }
}

public class UIInput : MonoBehaviour {
	public UILabel label;
	string mValue = string.Empty;
	public string value {
		get { return mValue; }
		set { mValue = value ?? string.Empty; if(label != null) label.text = mValue; }
	}
	public string text { get { return value; } set { this.value = value; } }
}

public class UIButtonScale : MonoBehaviour {
}

public class UIButtonMessage : MonoBehaviour {
	public GameObject target;
	public string functionName;

	void OnClick() {
		if(enabled) Send();
	}

	void Send() {
		if(string.IsNullOrEmpty(functionName)) return;
		GameObject t = target != null ? target : gameObject;
		t.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public static class NGUITools {
	public static void SetActive(GameObject go, bool state) {
		if(go != null) go.SetActive(state);
	}
	public static void SetActive(GameObject go, bool state, bool compatibilityMode) { SetActive(go, state); }

	/// <summary>Clones prefab under parent at the parent's origin, unrotated and unscaled.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = (GameObject)Object.Instantiate(prefab, parent != null ? parent.transform : null);
		if(parent != null) {
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
	public static GameObject AddChild(GameObject parent) {
		GameObject go = new GameObject("GameObject");
		if(parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	public static void Destroy(Object obj) {
		if(obj == null) return;
		if(obj is GameObject go) go.transform.parent = null;
		Object.Destroy(obj);
	}
}
