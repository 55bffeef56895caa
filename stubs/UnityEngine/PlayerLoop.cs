// Stand-in for the Unity player's frame loop: it sends the MonoBehaviour messages (Awake,
// OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy) found by name on the most
// derived declaration, runs coroutines and Invoke timers, destroys objects at the end of a frame
// and loads scenes through the builders the host registers by name. One frame is 1/60 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class PlayerLoop {
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

		class InvokeEntry { public MonoBehaviour target; public string method; public float time; }
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

		internal static int buildingAssets;
		internal static int suspendLifecycle;
		internal static string pendingScene;
		public static string loadedScene = string.Empty;

		/// <summary>Runs after every Update of a frame (plugins that tick, such as tweens).</summary>
		public static event Action afterUpdate;
		/// <summary>Called when the player quits.</summary>
		public static Action onQuit;

		public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }

		/// <summary>Objects created inside this scope are assets (prefabs): not in the scene, no messages.</summary>
		public static IDisposable AssetScope() { buildingAssets++; return new Scope(); }
		class Scope : IDisposable { public void Dispose() { buildingAssets--; } }

		internal static void Register(GameObject go) { if(!go.isAsset) objects.Add(go); }
		internal static IEnumerable<GameObject> SceneObjects() {
			foreach(GameObject go in objects.ToArray()) if(!go.destroyed) yield return go;
		}
		public static IEnumerable<GameObject> AllSceneObjects() { return SceneObjects(); }

		internal static IEnumerable<Object> AllObjects() {
			foreach(GameObject go in objects) {
				yield return go;
				foreach(Component c in go.components) yield return c;
			}
		}

		// ---- messages ----
		public static MethodInfo FindMessage(Type type, string name) {
			MethodInfo m;
			if(messageCache.TryGetValue((type, name), out m)) return m;
			for(Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach(MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if(mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
				}
				if(m != null) break;
			}
			messageCache[(type, name)] = m;
			return m;
		}

		/// <summary>Calls the named message on a component; returns whether it has one.</summary>
		internal static bool Send(Component c, string name, object arg, bool withArg) {
			MethodInfo m = FindMessage(c.GetType(), name);
			if(m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { withArg ? arg : null };
			if(ps.Length == 1 && args[0] == null && ps[0].ParameterType.IsValueType) args[0] = Activator.CreateInstance(ps[0].ParameterType);
			object result = Call(m, c, args);
			if(result is IEnumerator routine && c is MonoBehaviour mb && !mb.destroyed) Coroutine.Start(mb, routine);
			return true;
		}

		internal static object Call(MethodInfo m, object target, object[] args) {
			try {
				return m.Invoke(target, args);
			} catch(TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			} catch(ArgumentException e) {
				Debug.LogException(e);
			}
			return null;
		}

		static void Message(Behaviour b, string name) {
			if(b is MonoBehaviour) Send(b, name, null, false);
		}

		// ---- lifecycle ----
		internal static void ComponentAdded(Component c) {
			if(c.isAsset || !(c is Behaviour b)) return;
			behaviours.Add(b);
			if(suspendLifecycle > 0) return;
			if(c.gameObject.activeInHierarchy) Wake(b);
		}

		static void Wake(Behaviour b) {
			if(b.destroyed) return;
			if(!b.awoken) {
				b.awoken = true;
				Message(b, "Awake");
			}
			if(b.enabled && !b.onEnabled && !b.destroyed && b.gameObject.activeInHierarchy) {
				b.onEnabled = true;
				Message(b, "OnEnable");
			}
		}

		static void Sleep(Behaviour b) {
			if(b.onEnabled) {
				b.onEnabled = false;
				Message(b, "OnDisable");
			}
		}

		internal static void CloneReady(GameObject go) {
			if(!go.destroyed && go.activeInHierarchy)
				foreach(Component c in go.components.ToArray()) if(c is Behaviour b) Wake(b);
		}

		internal static List<GameObject> ActiveSubtree(GameObject go) {
			List<GameObject> list = new List<GameObject>();
			Collect(go, list);
			return list;
		}
		static void Collect(GameObject go, List<GameObject> list) {
			if(!go.activeInHierarchy) return;
			list.Add(go);
			foreach(Transform t in go.transform.children) Collect(t.gameObject, list);
		}

		internal static void ActivationChanged(GameObject go, List<GameObject> before) {
			if(go.isAsset || suspendLifecycle > 0) return;
			List<GameObject> after = ActiveSubtree(go);
			foreach(GameObject g in before)
				if(!after.Contains(g))
					foreach(Component c in g.components.ToArray()) {
						if(c is Behaviour b) Sleep(b);
						if(c is MonoBehaviour mb) foreach(Coroutine r in mb.coroutines.ToArray()) r.Stop();
					}
			foreach(GameObject g in after)
				if(!before.Contains(g))
					foreach(Component c in g.components.ToArray()) if(c is Behaviour b) Wake(b);
		}

		internal static void EnabledChanged(Behaviour b) {
			if(b.isAsset || !b.awoken) return;
			if(b.enabled) Wake(b); else Sleep(b);
		}

		internal static void SetEnabledSilently(this Behaviour b, bool value) {
			suspendLifecycle++;
			b.enabled = value;
			suspendLifecycle--;
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object obj, float t) {
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj) {
			if(obj.destroyed) return;
			if(obj is GameObject go) {
				foreach(Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach(Component c in go.components.ToArray()) DestroyComponent(c);
				go.transform.Unlink();
				go.destroyed = true;
				objects.Remove(go);
			} else if(obj is Transform tf) {
				// Destroying a Transform destroys its whole game object in this stub, whereas
				// Unity refuses to destroy a Transform and logs an error.
				DestroyNow(tf.gameObject);
			} else if(obj is Component c) {
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			} else {
				obj.destroyed = true;
			}
		}

		static void DestroyComponent(Component c) {
			if(c.destroyed) return;
			if(c is Behaviour b) {
				Sleep(b);
				if(b.awoken) Message(b, "OnDestroy");
				behaviours.Remove(b);
				if(c is MonoBehaviour mb) {
					foreach(Coroutine r in mb.coroutines.ToArray()) r.Stop();
					CancelInvoke(mb, null);
				}
			}
			c.destroyed = true;
		}

		// ---- invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string method, float time) {
			invokes.Add(new InvokeEntry { target = mb, method = method, time = Time.time + time });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method) {
			invokes.RemoveAll(e => e.target == (object)mb && (method == null || e.method == method));
		}

		// ---- scenes ----
		internal static void RequestScene(string name) {
			if(!sceneBuilders.ContainsKey(name)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			pendingScene = name;
		}

		/// <summary>Ends the scene's objects but the persistent ones and builds the named scene.</summary>
		public static void LoadNow(string name) {
			pendingScene = null;
			foreach(GameObject go in objects.ToArray())
				if(!go.destroyed && go.transform.parent == null && !go.persistent) DestroyNow(go);
			loadedScene = name;
			Build(sceneBuilders[name]);
		}

		/// <summary>Makes objects as a scene file is read: every object gets its fields before any
		/// of them wakes.</summary>
		public static void Build(Action builder) {
			int first = objects.Count;
			suspendLifecycle++;
			try {
				builder();
			} finally {
				suspendLifecycle--;
			}
			foreach(GameObject go in objects.GetRange(first, objects.Count - first)) CloneReady(go);
		}

		// ---- the frame ----
		public static void Frame() {
			// No FixedUpdate and no physics step are sent in this stub, whereas Unity calls
			// FixedUpdate on its own fixed timestep alongside these messages.
			foreach(Behaviour b in behaviours.ToArray())
				if(!b.started && b.awoken && b.isActiveAndEnabled) {
					b.started = true;
					Message(b, "Start");
				}
			foreach(Behaviour b in behaviours.ToArray())
				if(b.started && b.isActiveAndEnabled) Message(b, "Update");
			RunInvokes();
			Coroutine.Tick();
			afterUpdate?.Invoke();
			foreach(Behaviour b in behaviours.ToArray())
				if(b.started && b.isActiveAndEnabled) Message(b, "LateUpdate");
			// OnGUI is sent once per frame in this stub, whereas Unity sends it several times a
			// frame: once for layout, once for repaint and once per input event.
			foreach(Behaviour b in behaviours.ToArray())
				if(b.started && b.isActiveAndEnabled) Message(b, "OnGUI");
			EndOfFrame();
			Time.Advance();
			Input.EndFrame();
		}

		static void RunInvokes() {
			foreach(InvokeEntry e in invokes.ToArray()) {
				if(!invokes.Contains(e) || e.time > Time.time + 1e-4f) continue;
				invokes.Remove(e);
				if(e.target.destroyed) continue;
				// A method with one parameter is still called in this stub, with null as its
				// argument, whereas Unity's Invoke calls only methods that take no parameters.
				MethodInfo m = FindMessage(e.target.GetType(), e.method);
				if(m == null) Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
				else Call(m, e.target, m.GetParameters().Length == 0 ? null : new object[1]);
			}
		}

		static void EndOfFrame() {
			foreach(KeyValuePair<Object, float> d in destroyQueue.ToArray())
				if(d.Value <= Time.time + 1e-4f) {
					destroyQueue.Remove(d);
					DestroyNow(d.Key);
				}
			if(pendingScene != null) LoadNow(pendingScene);
		}
	}
}
