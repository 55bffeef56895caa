// The Unity player's part: a fresh program state, the scene builders and resources registered,
// the data tables read, the title scene loaded; then frames run and the player's commands
// (tap, drag, key, wait, show, quit) are carried out.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Belviria.Host {
	/// <summary>
	/// Holds one play session. Quit latches true from either the quit command or PlayerLoop's
	/// onQuit hook. After that, Frame does nothing and Run returns false, which ends Program's read
	/// loop.
	/// </summary>
	public class Game {
		public readonly TextWriter Out;
		public bool Quit { get; private set; }

		Game(TextWriter output) { Out = output; }

		/// <summary>Starts the program as the player does: title scene loaded, no frame run yet.
		/// Once a process: the game keeps its state in static fields.</summary>
		public static Game Start(TextWriter output) {
			// Sets invariant culture for new threads and for the current one. Culture-sensitive
			// parsing and formatting then read "0.5" the same way whatever the machine's locale.
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Game game = new Game(output);
			// Debug.output is set before Scenes.Start, so text the game writes while the title
			// scene loads goes to the same writer as the command output.
			Debug.output = output;
			// The lambda captures this instance. Whatever makes PlayerLoop call onQuit stops all
			// later frames and ends the command loop.
			PlayerLoop.onQuit = () => game.Quit = true;
			Scenes.Start();
			return game;
		}

		/// <summary>Carries out one command line; false once the program ends.</summary>
		public bool Run(string line) {
			// Runs of spaces and tabs count as one separator, so "tap   Foo" gives ["tap", "Foo"].
			// Blank lines and lines starting with "#" run no frame.
			string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if(words.Length == 0 || words[0].StartsWith("#")) return !Quit;
			// Commands read words[1] directly. A missing argument throws IndexOutOfRangeException,
			// which is turned into a message instead of ending the program. A non-numeric number
			// still throws FormatException out of Run.
			try {
				switch(words[0]) {
				// Defaults when words are absent: "wait" runs 0 seconds (no frames); "drag" moves
				// by 0,0 over 0.2 s; "key" holds for one frame plus 0 seconds.
				case "wait": Wait(Num(words, 1, 0)); break;
				case "tap": Tap(words[1]); break;
				case "drag": Drag(words[1], Num(words, 2, 0), Num(words, 3, 0), Num(words, 4, 0.2f)); break;
				case "key": Key(words[1], Num(words, 2, 0)); break;
				case "show": Out.Write(Show()); break;
				case "quit": Quit = true; break;
				default: Out.WriteLine("unknown command: " + words[0]); break;
				}
			} catch(IndexOutOfRangeException) {
				Out.WriteLine("missing argument: " + line.Trim());
			}
			return !Quit;
		}

		/// <summary>
		/// Returns the fallback only when the word is absent. A present word must parse as an
		/// invariant-culture float.
		/// </summary>
		static float Num(string[] words, int i, float fallback) {
			return words.Length > i ? float.Parse(words[i], CultureInfo.InvariantCulture) : fallback;
		}

		public void Frame() {
			if(!Quit) PlayerLoop.Frame();
		}

		public void Wait(float seconds) {
			// Time is counted at a fixed 60 frames a second. For example, 0.5 s gives 30 frames
			// and 0.005 s gives 0.3, which rounds to 0. A negative time runs nothing, and the loop
			// stops early if a frame sets Quit.
			int frames = (int)Math.Round(seconds * 60f);
			for(int i = 0; i < frames && !Quit; i++) Frame();
		}

		/// <summary>The active objects in the scene, depth first from the roots in creation order.</summary>
		public static IEnumerable<GameObject> ActiveObjects() {
			// Only parentless objects start a walk, so each object is reached once, through its
			// own root.
			foreach(GameObject root in PlayerLoop.AllSceneObjects())
				if(root.transform.parent == null)
					foreach(GameObject go in Walk(root)) yield return go;
		}
		static IEnumerable<GameObject> Walk(GameObject go) {
			// A child of an inactive object is never active in the hierarchy, so stopping here
			// prunes the whole subtree.
			if(!go.activeInHierarchy) yield break;
			yield return go;
			foreach(Transform c in go.transform)
				foreach(GameObject g in Walk(c.gameObject)) yield return g;
		}

		/// <summary>The active object NAME, or the n-th one for NAME#n.</summary>
		public static GameObject Find(string name) {
			// "Button#2" sets n = 2 and name = "Button", then returns the second active match in
			// walk order. A leading '#' (hash = 0) is kept as part of the name. "X#0" never brings
			// n to zero, so it finds nothing.
			int n = 1, hash = name.IndexOf('#');
			if(hash > 0) { n = int.Parse(name.Substring(hash + 1)); name = name.Substring(0, hash); }
			foreach(GameObject go in ActiveObjects())
				if(go.name == name && --n == 0) return go;
			return null;
		}

		static Vector2 ScreenPos(GameObject go) {
			Camera cam = Camera.main;
			// Camera.main is the camera tagged MainCamera. Without one, every object maps to the
			// screen centre.
			return cam != null ? (Vector2)cam.WorldToScreenPoint(go.transform.position) : new Vector2(Screen.width / 2, Screen.height / 2);
		}

		/// <summary>
		/// Every tap and drag uses the same finger, index 0, so its down, motion and up events pair
		/// up.
		/// </summary>
		static readonly FingerGestures.Finger finger = new FingerGestures.Finger(0);

		public void Tap(string name) {
			// A name matching a button caption of the topmost dialog answers that dialog instead
			// of tapping a scene object.
			if(AnswerDialog(name)) return;
			GameObject go = Find(name);
			if(go == null) { Out.WriteLine("tap: no active object " + name); return; }
			Vector2 pos = ScreenPos(go);
			Input.mousePosition = pos;
			Input.SetKey(KeyCode.Mouse0, true);
			// Order: finger down with Mouse0 held, one frame, then OnClick, finger up, tap
			// gesture, release, and one more frame. OnClick is skipped if the first frame
			// deactivated the object. DontRequireReceiver lets objects without a handler be tapped
			// silently.
			FingerGestures.Fire(new FingerDownEvent { Selection = go, Position = pos, Finger = finger });
			Frame();
			if(go != null && go.activeInHierarchy) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			FingerGestures.Fire(new FingerUpEvent { Selection = go, Position = pos, Finger = finger });
			FingerGestures.Fire(new TapGesture { Selection = go, Position = pos });
			Input.SetKey(KeyCode.Mouse0, false);
			Frame();
		}

		/// <summary>
		/// Only the last entry of each open list is answerable. Dialogs are checked before
		/// messages, and one frame runs after the answer.
		/// </summary>
		bool AnswerDialog(string name) {
			if(AndroidDialog.open.Count > 0) {
				AndroidDialog d = AndroidDialog.open[AndroidDialog.open.Count - 1];
				if(name == d.yes || name == d.no) {
					d.Answer(name == d.yes ? AndroidDialogResult.YES : AndroidDialogResult.NO);
					Frame();
					return true;
				}
			}
			if(AndroidMessage.open.Count > 0 && name == AndroidMessage.open[AndroidMessage.open.Count - 1].ok) {
				AndroidMessage.open[AndroidMessage.open.Count - 1].Close();
				Frame();
				return true;
			}
			return false;
		}

		public void Drag(string name, float dx, float dy, float seconds) {
			GameObject go = Find(name);
			if(go == null) { Out.WriteLine("drag: no active object " + name); return; }
			Vector2 start = ScreenPos(go), pos = start;
			Input.mousePosition = pos;
			Input.SetKey(KeyCode.Mouse0, true);
			FingerGestures.Fire(new FingerDownEvent { Selection = go, Position = pos, Finger = finger });
			Frame();
			// At least one motion frame always runs. For example, 0.2 s gives 12 frames. With dx =
			// 120, each step adds 10 px, and frame 12 lands exactly on start + (dx, dy). The first
			// motion event has phase Started and the rest have phase Updated.
			int frames = Math.Max(1, (int)Math.Round(seconds * 60f));
			for(int i = 1; i <= frames && !Quit; i++) {
				pos = start + new Vector2(dx, dy) * ((float)i / frames);
				Input.mousePosition = pos;
				FingerGestures.Fire(new FingerMotionEvent { Selection = go, Position = pos, Finger = finger, Phase = i == 1 ? FingerMotionPhase.Started : FingerMotionPhase.Updated });
				Frame();
			}
			// TimeHeldDown reports the requested seconds, not the number of frames actually run
			// before a quit.
			FingerGestures.Fire(new FingerUpEvent { Selection = go, Position = pos, Finger = finger, TimeHeldDown = seconds });
			Input.SetKey(KeyCode.Mouse0, false);
			Frame();
		}

		public void Key(string name, float seconds) {
			KeyCode key;
			// Key names are matched to KeyCode ignoring case, so "escape" and "Escape" both work.
			if(!Enum.TryParse(name, true, out key)) { Out.WriteLine("key: unknown key " + name); return; }
			Input.SetKey(key, true);
			Frame();
			Wait(seconds);
			Input.SetKey(key, false);
			Frame();
		}

		/// <summary>The loaded scene, the text of every visible label and text mesh with its
		/// object's name, then the open dialogs.</summary>
		public string Show() {
			StringBuilder b = new StringBuilder();
			b.Append("scene: ").Append(Application.loadedLevelName).Append('\n');
			foreach(GameObject go in ActiveObjects()) {
				UILabel label = go.GetComponent<UILabel>();
				// A label is listed only if it has text and its alpha times its panels' alphas
				// exceeds 0.01. For example, chatPanel starts at alpha 0, which hides its labels.
				if(label != null && label.text.Length > 0 && Alpha(go, label.color.a) > 0.01f) Line(b, go, label.text, label.color);
				tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
				if(mesh != null && mesh.text.Length > 0 && Alpha(go, mesh.color.a) > 0.01f) Line(b, go, mesh.text, mesh.color);
			}
			// Dialogs and messages are listed in the order of their open lists, after the scene
			// text.
			foreach(AndroidDialog d in AndroidDialog.open) b.Append("dialog: ").Append(d.title).Append(" - ").Append(d.message).Append(" [").Append(d.yes).Append("] [").Append(d.no).Append("]\n");
			foreach(AndroidMessage m in AndroidMessage.open) b.Append("message: ").Append(m.title).Append(" - ").Append(m.message).Append(" [").Append(m.ok).Append("]\n");
			return b.ToString();
		}

		static void Line(StringBuilder b, GameObject go, string text, Color color) {
			b.Append("  ").Append(go.name).Append(": ").Append(text.Replace("\n", " / "));
			// Text is tagged dimmed only when all three channels are under 0.9. Grey (0.5, 0.5,
			// 0.5) is dimmed; pure red (1, 0, 0) is not.
			if(color.r < 0.9f && color.g < 0.9f && color.b < 0.9f) b.Append(" (dimmed)");
			b.Append('\n');
		}

		// A widget's alpha times the alpha of the panels it is drawn in.
		static float Alpha(GameObject go, float alpha) {
			// The walk starts at the object itself, so a UIPanel on the widget's own object also
			// counts. For example, alpha 1 under two panels at 0.5 gives 0.25.
			for(Transform t = go.transform; t != null; t = t.parent) {
				UIPanel panel = t.GetComponent<UIPanel>();
				if(panel != null) alpha *= panel.alpha;
			}
			return alpha;
		}
	}
}
