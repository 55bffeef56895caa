using UnityEngine;

/// <summary>
/// Scene changes and screen fades, on a persistent object. LoadScene loads a scene; the loading
/// page shows while the root controller waits for a load, and GenerateBelviriaFadeOut hides it
/// as the new scene appears. FadeOutOnly darkens the screen and FadeInOnly clears it; each then
/// broadcasts its message through the Messenger (the game play listens to "nextMap").
/// </summary>
public class TransitionManager : MonoBehaviour {

	public static TransitionManager Instance;

	public UISprite fader;
	public GameObject loadingPage;
	public float fadeDelay = 0.5f;

	private float fadeFrom, fadeTo, fadeElapsed;
	private bool fading;
	private string fadeEvent, fadeMessage, sceneAfterFade;

	void Awake() {
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void LoadScene(string scene, bool fadeFirst) {
		if(fadeFirst) {
			sceneAfterFade = scene;
			StartFade(0f, 1f, null, null);
		} else {
			Application.LoadLevel(scene);
		}
	}

	public void ShowBelviriaLoadingPage() {
		if(loadingPage != null) loadingPage.SetActive(true);
	}

	public void GenerateBelviriaFadeOut(bool fromBlack) {
		if(loadingPage != null) loadingPage.SetActive(false);
		StartFade(fromBlack ? 1f : 0.5f, 0f, null, null);
	}

	public void FadeOutOnly(string evt, string msg) {
		StartFade(0f, 1f, evt, msg);
	}

	public void FadeInOnly(string evt, string msg) {
		StartFade(1f, 0f, evt, msg);
	}

	void StartFade(float from, float to, string evt, string msg) {
		fadeFrom = from;
		fadeTo = to;
		fadeElapsed = 0f;
		fadeEvent = evt;
		fadeMessage = msg;
		fading = true;
		SetAlpha(from);
	}

	void SetAlpha(float alpha) {
		if(fader != null) {
			fader.alpha = alpha;
			fader.gameObject.SetActive(alpha > 0f);
		}
	}

	// Fades run on real time, so a paused game still finishes them.
	void Update() {
		if(!fading) return;
		fadeElapsed += Time.unscaledDeltaTime;
		float t = Mathf.Clamp01(fadeElapsed / fadeDelay);
		SetAlpha(fadeFrom + (fadeTo - fadeFrom) * t);
		if(t < 1f) return;

		fading = false;
		if(sceneAfterFade != null) {
			string scene = sceneAfterFade;
			sceneAfterFade = null;
			Application.LoadLevel(scene);
		}
		if(fadeEvent != null) Messenger.Broadcast<string>(fadeEvent, fadeMessage);
	}
}
