/*
 * Plays one Cutscene step of a story on the game panel's cutscene panel: a picture, a caption typed
 * like the chat lines, and an optional sound. InitCutscene fades the panel in, or keeps it up when
 * the step before was a cutscene too. Toward the end of the step's time Update fades it out: before
 * another Cutscene step only the picture fades (and stays when the next step uses the same
 * picture) while the panel stays up; before any other step, or at the end of the story, the whole
 * panel fades out and hides. When the time is over, onDone runs once. ForceEnd fades the panel out
 * and drops onDone, so a skipped story does not move on to its next step.
 */
using UnityEngine;
using System.Globalization;

public class BelviriaCutscene : MonoBehaviour {

	public static BelviriaCutscene core;

	/// <summary>The cutscene panel itself; its alpha fades the whole cutscene in and out.</summary>
	public UIPanel rootPanel;
	/// <summary>The picture; its spriteName is the Cutscene step's sprite id.</summary>
	public UISprite cutsceneSprite;
	/// <summary>The caption under (or over) the picture.</summary>
	public UILabel cutsceneText;

	/// <summary>
	/// Milliseconds between typed characters, the same pace as BelviriaChatStory's lines.
	/// </summary>
	const float TEXT_DELAY = 20f;

	const int IDLE = 0, FADE_IN = 1, SHOWING = 2, FADE_OUT = 3;
	private int curState = IDLE;

	private float panelFadeDelay = 0.5f;
	private float spriteFadeDelay = 0.3f;
	private float fadeElapsed;
	/// <summary>True when the running fade-out is the picture's only and the panel stays up.</summary>
	private bool fadeSpriteOnly;
	/// <summary>A new picture on a panel already up fades in by itself.</summary>
	private bool spriteFadingIn;

	/// <summary>
	/// The step's time in seconds, from InitCutscene to onDone; the fade-in and the ending fade are
	/// part of it.
	/// </summary>
	private float showDelay;
	private float showElapsed;

	private System.Action doneCallback;
	/// <summary>The next step is a Cutscene too, so the panel stays up between them.</summary>
	private bool keepPanel;
	/// <summary>The next step uses the same picture, so it is not faded between them.</summary>
	private bool keepSprite;
	/// <summary>The last step ended with the panel kept up for the next one.</summary>
	private bool panelKept;

	private string curSprite = string.Empty;
	private bool spriteShown;

	private string curText = string.Empty;
	private int curTextIndex;
	private int curTextLength;
	private float speedElapsed;

	void Update() {
		if(curState == IDLE)
			return;

		TypeText();

		if(spriteFadingIn) {
			float a = cutsceneSprite.alpha + Time.deltaTime / spriteFadeDelay;
			if(a >= 1f) {
				a = 1f;
				spriteFadingIn = false;
			}
			cutsceneSprite.alpha = a;
		}

		if(curState == FADE_IN) {
			fadeElapsed += Time.deltaTime;
			rootPanel.alpha = fadeElapsed / panelFadeDelay;
			if(fadeElapsed >= panelFadeDelay) {
				rootPanel.alpha = 1f;
				curState = SHOWING;
			}
		}

		if(curState == FADE_IN || curState == SHOWING) {
			showElapsed += Time.deltaTime;
			// The ending fade is part of the step's time, so onDone comes when the time is over.
			if(showElapsed >= showDelay - EndFadeDelay()) {
				EndShowing();
			}
		} else if(curState == FADE_OUT) {
			float delay = fadeSpriteOnly ? spriteFadeDelay : panelFadeDelay;
			fadeElapsed += Time.deltaTime;
			float a = 1f - fadeElapsed / delay;
			if(a < 0f) a = 0f;
			if(fadeSpriteOnly) {
				cutsceneSprite.alpha = a;
			} else {
				rootPanel.alpha = a;
			}
			if(fadeElapsed >= delay) {
				Finish();
			}
		}
	}

	/// <summary>
	/// Starts one Cutscene step. xPos/yPos and textX/textY are the local positions of the picture and
	/// the caption, as invariant-culture numbers. time is how long the step lasts until onDone.
	/// nextNodeName is the name of the story's next step (empty after the last one); isIdle tells that
	/// the next step uses the same sprite.
	/// </summary>
	public void InitCutscene(string sprite, string text, string xPos, string yPos, string textX, string textY, float time, System.Action onDone, string nextNodeName, bool isIdle, string sound) {
		InitPanel();

		if(!gameObject.activeSelf) {
			panelKept = false;
			curState = IDLE;
			NGUITools.SetActive(gameObject, true);
		}
		// Nothing is on screen unless a fade-out runs or the last step kept the panel up.
		if(curState == IDLE && !panelKept) {
			rootPanel.alpha = 0f;
		}

		// Picture
		if(!string.IsNullOrEmpty(sprite)) {
			bool samePicture = panelKept && spriteShown && curSprite == sprite;
			curSprite = sprite;
			cutsceneSprite.spriteName = sprite;
			cutsceneSprite.MakePixelPerfect();
			SetLocalXY(cutsceneSprite.transform, xPos, yPos);
			NGUITools.SetActive(cutsceneSprite.gameObject, true);
			spriteShown = true;

			spriteFadingIn = panelKept && !samePicture;
			cutsceneSprite.alpha = spriteFadingIn ? 0f : 1f;
		} else {
			HideSprite();
		}

		// Caption, typed from the start
		curText = text ?? string.Empty;
		curTextLength = curText.Length;
		curTextIndex = 0;
		cutsceneText.text = string.Empty;
		SetLocalXY(cutsceneText.transform, textX, textY);
		if(curTextLength > 0) {
			speedElapsed = TEXT_DELAY;
			NGUITools.SetActive(cutsceneText.gameObject, true);
		} else {
			speedElapsed = 0;
			NGUITools.SetActive(cutsceneText.gameObject, false);
		}

		if(!string.IsNullOrEmpty(sound)) {
			BelviriaResource.instance.PlayChatSE(sound);
		}

		doneCallback = onDone;
		keepPanel = nextNodeName == BelviriaChatStory.CUTSCENE;
		keepSprite = keepPanel && isIdle;
		showDelay = time;
		showElapsed = 0;

		if(panelKept) {
			rootPanel.alpha = 1f;
			curState = SHOWING;
		} else {
			// Starts from the current alpha, so a cutscene begun during a fade-out does not blink.
			fadeElapsed = rootPanel.alpha * panelFadeDelay;
			curState = FADE_IN;
		}
		panelKept = false;
	}

	/// <summary>
	/// Ends the cutscene at once for a skipped story: the panel fades out and hides, and onDone is
	/// never called. Does nothing harmful when no cutscene runs.
	/// </summary>
	public void ForceEnd() {
		doneCallback = null;
		keepPanel = false;
		keepSprite = false;
		curTextIndex = curTextLength;

		if(!gameObject.activeSelf) {
			curState = IDLE;
			panelKept = false;
			return;
		}

		InitPanel();

		if(curState == IDLE) {
			Hide();
			return;
		}

		spriteFadingIn = false;
		fadeSpriteOnly = false;
		fadeElapsed = (1f - rootPanel.alpha) * panelFadeDelay;
		curState = FADE_OUT;
	}

	/// <summary>How long the fade that ends this step takes: none when the picture stays up.</summary>
	private float EndFadeDelay() {
		if(!keepPanel)
			return panelFadeDelay;
		if(keepSprite || !spriteShown)
			return 0f;
		return spriteFadeDelay;
	}

	/// <summary>
	/// The step's time is nearly over: the caption is shown whole, then the picture or the panel fades out
	/// as the next step needs, or the step finishes at once when the picture stays.
	/// </summary>
	private void EndShowing() {
		curTextIndex = curTextLength;
		cutsceneText.text = curText;
		spriteFadingIn = false;

		if(keepPanel) {
			if(keepSprite || !spriteShown) {
				Finish();
			} else {
				fadeSpriteOnly = true;
				fadeElapsed = (1f - cutsceneSprite.alpha) * spriteFadeDelay;
				curState = FADE_OUT;
			}
		} else {
			fadeSpriteOnly = false;
			fadeElapsed = (1f - rootPanel.alpha) * panelFadeDelay;
			curState = FADE_OUT;
		}
	}

	/// <summary>
	/// Leaves the panel up for the next Cutscene step or hides it, then runs onDone once. The
	/// callback may start the next step at once, so the state is settled before it is called.
	/// </summary>
	private void Finish() {
		curState = IDLE;
		spriteFadingIn = false;

		if(keepPanel) {
			panelKept = true;
			if(!keepSprite) {
				HideSprite();
			}
		} else {
			Hide();
		}

		System.Action cb = doneCallback;
		doneCallback = null;
		if(cb != null) {
			cb();
		}
	}

	private void Hide() {
		curState = IDLE;
		panelKept = false;
		spriteFadingIn = false;
		rootPanel.alpha = 0f;
		HideSprite();
		cutsceneText.text = string.Empty;
		NGUITools.SetActive(cutsceneText.gameObject, false);
		NGUITools.SetActive(gameObject, false);
	}

	private void HideSprite() {
		spriteShown = false;
		curSprite = string.Empty;
		NGUITools.SetActive(cutsceneSprite.gameObject, false);
	}

	/// <summary>
	/// Adds the next character of the caption every TEXT_DELAY ms. An NGUI tag ('[-]', '[ff0000]')
	/// is added whole, so it never shows half-typed.
	/// </summary>
	private void TypeText() {
		if(curTextIndex >= curTextLength)
			return;

		speedElapsed -= Time.deltaTime * 1000f;
		if(speedElapsed > 0)
			return;

		speedElapsed = TEXT_DELAY;

		int len = 1;
		if(curText[curTextIndex] == '[') {
			int close = curText.IndexOf(']', curTextIndex);
			if(close >= 0)
				len = close - curTextIndex + 1;
		}

		cutsceneText.text += curText.Substring(curTextIndex, len);
		curTextIndex += len;
	}

	private void InitPanel() {
		if(rootPanel == null)
			rootPanel = GetComponent<UIPanel>();
	}

	private static void SetLocalXY(Transform t, string x, string y) {
		Vector3 pos = t.localPosition;
		pos.x = ParsePos(x);
		pos.y = ParsePos(y);
		t.localPosition = pos;
	}

	/// <summary>An empty or unreadable value counts as 0.</summary>
	private static float ParsePos(string val) {
		float result;
		if(!float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
			return 0f;
		return result;
	}
}
