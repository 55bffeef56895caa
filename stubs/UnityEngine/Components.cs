// Stand-in for the Unity engine's built-in components and assets. No rendering and no sound
// device: cameras map screen to world, renderers give bounds from the size the host sets, audio
// sources keep their clip, volume and state and log what they play, and WWW does a real GET.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float orthographicSize = 5f;
		public float depth;

		/// <summary>The first enabled, active camera tagged MainCamera.</summary>
		public static Camera main {
			get {
				foreach(Camera c in FindObjectsOfType<Camera>()) if(c.tag == "MainCamera") return c;
				return null;
			}
		}
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			float h = orthographicSize;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * h * aspect, c.y + (p.y / Screen.height - 0.5f) * 2f * h, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			float h = orthographicSize;
			return new Vector3(((p.x - c.x) / (2f * h * aspect) + 0.5f) * Screen.width, ((p.y - c.y) / (2f * h) + 0.5f) * Screen.height, p.z - c.z);
		}
	}

	public class Collider : Component {
		public bool enabled = true;
		/// <summary>Box size in local units (the host sets it from the placeholder art).</summary>
		public Vector3 size = Vector3.one;
		public Vector3 center;
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
			}
		}
	}
	public class BoxCollider : Collider { }

	public class Renderer : Component {
		public bool enabled = true;
		/// <summary>Size of the drawn art in local units (blank placeholder art: set by the host).</summary>
		public Vector3 size = Vector3.one;
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
			}
		}
	}
	public class MeshRenderer : Renderer { }

	public class AudioClip : Object {
		public float length = 1f;
		public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		bool playing, paused;
		float startedAt;

		public bool isPlaying {
			get {
				if(!playing || paused || clip == null) return false;
				if(!loop && Time.time - startedAt >= clip.length) playing = false;
				return playing;
			}
		}
		public void Play() {
			playing = true; paused = false; startedAt = Time.time;
			Debug.Log("[audio] play " + (clip != null ? clip.name : "(none)") + (loop ? " (loop)" : string.Empty) + " volume " + volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
		}
		public void Stop() { playing = false; paused = false; }
		public void Pause() { if(playing) paused = true; }
		// One-shot effects are many a second in a fight: only the clips played are logged.
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
	}

	public class TextAsset : Object {
		readonly string content;
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
	}

	public class Texture : Object { }
	public class Mesh : Object { }
	public class Material : Object { }

	/// <summary>No particles are drawn: only the time the skills set is kept.</summary>
	public class ParticleSystem : Component {
		public float time;
		public void Stop(bool withChildren) { }
	}

	public class GUITexture : Behaviour {
		public Color color = Color.white;
		public Texture texture;
	}

	/// <summary>A real HTTP GET on a background task; isDone turns true when it ends.</summary>
	public class WWW : YieldInstruction, IDisposable {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<string> task;
		public readonly string url;

		public WWW(string url) {
			this.url = url;
			task = client.GetStringAsync(url);
		}
		public bool isDone { get { return task.IsCompleted; } }
		public string error {
			get {
				if(!task.IsCompleted) return null;
				return task.IsFaulted ? task.Exception.GetBaseException().Message : task.IsCanceled ? "canceled" : null;
			}
		}
		public string text { get { return task.IsCompleted && !task.IsFaulted && !task.IsCanceled ? task.Result : string.Empty; } }
		public void Dispose() { }
	}
}
