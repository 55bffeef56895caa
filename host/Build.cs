// Helpers the scene builders use to make objects as the Unity editor would hold them: named game
// objects under a parent, NGUI widgets, buttons whose UIButtonMessage reaches a handler by name,
// tk2d animators with blank clips, and prefabs kept out of the scene. The art is blank.
using System;
using UnityEngine;

namespace Belviria.Host {
	public static class Build {
		public static GameObject Go(string name, GameObject parent = null, bool active = true) {
			GameObject go = new GameObject(name);
			if(parent != null) go.transform.SetParent(parent.transform, false);
			if(!active) go.SetActive(false);
			return go;
		}

		public static GameObject Go(string name, GameObject parent, float x, float y, float z = 0) {
			GameObject go = Go(name, parent);
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static T Add<T>(string name, GameObject parent, bool active = true) where T : Component {
			return Go(name, parent, active).AddComponent<T>();
		}

		public static UILabel Label(string name, GameObject parent, string text = "") {
			UILabel label = Add<UILabel>(name, parent);
			label.text = text;
			return label;
		}

		public static UISprite Sprite(string name, GameObject parent, string spriteName = "") {
			UISprite sprite = Add<UISprite>(name, parent);
			sprite.spriteName = spriteName;
			return sprite;
		}

		public static UIPanel Panel(string name, GameObject parent, bool active = true) {
			return Add<UIPanel>(name, parent, active);
		}

		/// <summary>A touchable object: a collider, and when a handler is named, a UIButtonMessage
		/// sending it to target on click (NGUI's way of reaching the inspector's handlers).</summary>
		public static GameObject Button(string name, GameObject parent, GameObject target = null, string function = null, string text = null) {
			GameObject go = Go(name, parent);
			go.AddComponent<BoxCollider>();
			go.AddComponent<UISprite>();
			go.AddComponent<UIButtonScale>();
			if(function != null) {
				UIButtonMessage m = go.AddComponent<UIButtonMessage>();
				m.target = target;
				m.functionName = function;
			}
			if(text != null) Label(name + "Label", go, text);
			return go;
		}

		public static Camera Camera(string name, GameObject parent, bool main = false) {
			Camera cam = Add<Camera>(name, parent);
			if(main) cam.tag = "MainCamera";
			cam.orthographicSize = 300f;
			return cam;
		}

		public static AudioClip Clip(string name, float length = 1f) {
			return AudioClip.Create(name, length);
		}

		public static AudioSource Audio(GameObject go) {
			return go.AddComponent<AudioSource>();
		}

		/// <summary>A blank clip: "name" (4 frames, played once), "name:frames" or "name:frames:loop".</summary>
		public static tk2dSpriteAnimationClip Clip(string spec, tk2dSpriteCollectionData collection) {
			string[] parts = spec.Split(':');
			int frames = parts.Length > 1 ? int.Parse(parts[1]) : 4;
			tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip { name = parts[0], fps = 12f };
			clip.wrapMode = parts.Length > 2 && parts[2] == "loop" ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once;
			clip.frames = new tk2dSpriteAnimationFrame[frames];
			for(int i = 0; i < frames; i++) clip.frames[i] = new tk2dSpriteAnimationFrame { spriteCollection = collection, spriteId = 0 };
			return clip;
		}

		/// <summary>A tk2d sprite, its renderer (of the given size) and an animator whose library
		/// holds blank clips made from the specs.</summary>
		public static tk2dSpriteAnimator Animator(GameObject go, float width, float height, params string[] clips) {
			go.AddComponent<tk2dSprite>();
			go.AddComponent<Renderer>().size = new Vector3(width, height, 1f);
			tk2dSpriteAnimator anim = go.AddComponent<tk2dSpriteAnimator>();
			anim.Library = Library(go.name, clips);
			return anim;
		}

		public static tk2dSpriteAnimation Library(string name, params string[] clips) {
			using(PlayerLoop.AssetScope()) {
				GameObject lib = new GameObject(name + "Library");
				tk2dSpriteCollectionData collection = lib.AddComponent<tk2dSpriteCollectionData>();
				collection.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = name } };
				tk2dSpriteAnimation library = lib.AddComponent<tk2dSpriteAnimation>();
				library.clips = Array.ConvertAll(clips, c => Clip(c, collection));
				return library;
			}
		}

		public static tk2dTextMesh TextMesh(string name, GameObject parent, string text = "") {
			tk2dTextMesh mesh = Add<tk2dTextMesh>(name, parent);
			mesh.text = text;
			return mesh;
		}

		/// <summary>Builds a prefab: an asset outside the scene that gets no messages until cloned.</summary>
		public static GameObject Prefab(string name, Action<GameObject> build) {
			using(PlayerLoop.AssetScope()) {
				GameObject go = new GameObject(name);
				build(go);
				return go;
			}
		}

		public static T Prefab<T>(string name, Action<T> build) where T : Component {
			using(PlayerLoop.AssetScope()) {
				T c = new GameObject(name).AddComponent<T>();
				build(c);
				return c;
			}
		}

		public static AnimationCurve Curve(float from = 0f, float to = 1f) {
			return new AnimationCurve(new Keyframe(0f, from), new Keyframe(1f, to));
		}
	}
}
