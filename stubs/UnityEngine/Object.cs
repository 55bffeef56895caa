// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour): destroyed objects compare equal to null, components live on game
// objects, and Instantiate clones a whole hierarchy, remapping references that point inside it.
// The frame loop that sends the messages is in PlayerLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		internal bool isAsset;
		string objectName = string.Empty;
		static int nextId;
		readonly int instanceId = ++nextId;

		public virtual string name { get { return objectName; } set { objectName = value; } }


		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if(an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && IsNull(this); }
		public override int GetHashCode() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation, null); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, null, null, parent); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation, null); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if(IsNull(obj)) return;
			PlayerLoop.QueueDestroy(obj, t);
		}
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if(go != null) go.transform.root.gameObject.persistent = true;
		}
		public static T FindObjectOfType<T>() where T : Object {
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> list = new List<T>();
			foreach(GameObject go in PlayerLoop.SceneObjects()) {
				if(!go.activeInHierarchy) continue;
				if(go is T g) list.Add(g);
				foreach(Component c in go.components)
					if(c is T t && (!(c is Behaviour b) || b.enabled)) list.Add(t);
			}
			return list.ToArray();
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool persistent;
		Transform tf;

		/// <summary>
		/// Because tag is a plain field here, any string is accepted. Unity throws when a tag that
		/// is not defined in the project is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			isAsset = PlayerLoop.buildingAssets > 0;
			tf = new Transform();
			tf.Attach(this);
			components.Add(tf);
			PlayerLoop.Register(this);
		}
		public GameObject(string name, params Type[] types) : this(name) {
			foreach(Type t in types) AddComponent(t);
		}

		public Transform transform { get { return tf; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy {
			get { return !destroyed && activeFlag && (tf.parent == null || tf.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if(activeFlag == value) return;
			List<GameObject> before = PlayerLoop.ActiveSubtree(this);
			activeFlag = value;
			PlayerLoop.ActivationChanged(this, before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t) {
			Component c = (Component)Activator.CreateInstance(t, true);
			c.Attach(this);
			components.Add(c);
			PlayerLoop.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() {
			foreach(Component c in components) if(c is T t && !c.destroyed) return t;
			return default(T);
		}
		public Component GetComponent(Type type) {
			foreach(Component c in components) if(type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponentInChildren<T>() {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() {
			List<T> list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> list) {
			if(!go.activeInHierarchy) return;
			foreach(Component c in go.components) if(c is T t && !c.destroyed) list.Add(t);
			foreach(Transform child in go.tf.children) Collect(child.gameObject, list);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			bool received = false;
			foreach(Component c in components.ToArray())
				if(c is MonoBehaviour mb && !mb.destroyed)
					received |= PlayerLoop.Send(mb, methodName, value, true);
			if(!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		/// <summary>
		/// options is ignored in this stub, so a message with no receiver is never reported. Under
		/// RequireReceiver, Unity logs an error instead.
		/// </summary>
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			foreach(Component c in GetComponentsInChildren<MonoBehaviour>())
				PlayerLoop.Send(c, methodName, value, true);
		}

		public static GameObject Find(string name) {
			foreach(GameObject go in PlayerLoop.SceneObjects()) {
				if(!go.activeInHierarchy) continue;
				if(name.Contains("/")) {
					if(go.tf.parent == null) {
						string[] parts = name.TrimStart('/').Split('/');
						if(parts[0] != go.name) continue;
						Transform t = go.tf.Find(string.Join("/", parts, 1, parts.Length - 1));
						if(t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				} else if(go.name == name) return go;
			}
			return null;
		}
		/// <summary>
		/// A tag that is not defined simply yields an empty array in this stub. Unity throws for an
		/// undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> list = new List<GameObject>();
			foreach(GameObject go in PlayerLoop.SceneObjects())
				if(go.tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}

	public class Component : Object {
		GameObject owner;
		internal void Attach(GameObject go) { owner = go; isAsset = go.isAsset; }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
	}

	public class Behaviour : Component {
		bool enabledFlag = true;
		internal bool awoken, started, onEnabled;

		public bool enabled {
			get { return enabledFlag; }
			set {
				if(enabledFlag == value) return;
				enabledFlag = value;
				PlayerLoop.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return enabledFlag && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine); }

	}

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

	/// <summary>Copies a game object hierarchy the way Instantiate does: serialized fields are
	/// copied, and references into the copied hierarchy are pointed at the copies.</summary>
	static class Cloner {
		public static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent) {
			if(original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			// Anything that is neither a GameObject nor a Component comes back as the very same
			// instance in this stub. Unity's Instantiate returns a new copy of such an object.
			if(srcRoot == null) return original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			PlayerLoop.suspendLifecycle++;
			GameObject copy = CopyTree(srcRoot, map, made);
			copy.name = srcRoot.name + "(Clone)";
			foreach(KeyValuePair<Object, Object> pair in map)
				if(pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
			if(parent != null) copy.transform.SetParent(parent, false);
			if(position.HasValue) copy.transform.position = position.Value;
			if(rotation.HasValue) copy.transform.rotation = rotation.Value;
			PlayerLoop.suspendLifecycle--;
			foreach(GameObject go in made) PlayerLoop.CloneReady(go);
			if(original is GameObject) return copy;
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made) {
			int assets = PlayerLoop.buildingAssets;
			PlayerLoop.buildingAssets = 0;
			GameObject go = new GameObject(src.name);
			PlayerLoop.buildingAssets = assets;
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeFlag = src.activeFlag;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach(Component c in src.components) {
				if(c is Transform || c.destroyed) continue;
				Component nc = go.AddComponent(c.GetType());
				if(c is Behaviour b) ((Behaviour)nc).SetEnabledSilently(b.enabled);
				map[c] = nc;
			}
			made.Add(go);
			foreach(Transform child in src.transform.children.ToArray()) {
				if(child.gameObject.destroyed) continue;
				GameObject cc = CopyTree(child.gameObject, map, made);
				cc.transform.SetParent(go.transform, false);
			}
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map) {
			for(Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				bool stub = t.Assembly.Equals(typeof(Cloner).Assembly);
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if(f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					if(!f.IsPublic && !stub && f.GetCustomAttribute<SerializeField>() == null) continue;
					if(!stub && !Serialized(f.FieldType)) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		// Unity keeps plain values, strings, object references, arrays and lists of those and
		// [Serializable] classes of the project; dictionaries and delegates are not kept.
		static bool Serialized(Type t) {
			if(t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if(t.IsArray) return Serialized(t.GetElementType());
			if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			if(value == null || value is string || value.GetType().IsValueType) return value;
			if(value is Object o) {
				Object m;
				return map.TryGetValue(o, out m) ? m : value;
			}
			if(value is Array arr) {
				Array na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for(int i = 0; i < arr.Length; i++) na.SetValue(Remap(arr.GetValue(i), map), i);
				return na;
			}
			if(value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				IList nl = (IList)Activator.CreateInstance(value.GetType());
				foreach(object e in list) nl.Add(Remap(e, map));
				return nl;
			}
			Type type = value.GetType();
			if(!type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly || type.Assembly == typeof(Cloner).Assembly) return value;
			object copy = Activator.CreateInstance(type, true);
			CopyFields(value, copy, map);
			return copy;
		}
	}
}
