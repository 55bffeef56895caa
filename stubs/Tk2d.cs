// Stand-in for the 2D Toolkit plugin (tk2d): sprites keep color, scale and sprite id; text meshes
// keep their text; the sprite animator plays named clips of its library, advancing frames with
// game time and raising AnimationCompleted when a clip that does not loop ends. The art is
// blank: the host builds clip libraries with the names the code plays.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition {
	public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour {
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	/// <summary>The id of the named sprite, 0 when there is none.</summary>
	public int GetSpriteIdByName(string name) {
		for(int i = 0; i < spriteDefinitions.Length; i++)
			if(spriteDefinitions[i] != null && spriteDefinitions[i].name == name) return i;
		return 0;
	}
}

public class tk2dBaseSprite : MonoBehaviour {
	/// <summary>
	/// Nothing draws these plain fields, so assigning color, scale, Collection or spriteId changes
	/// no mesh, unlike tk2d, whose setters rebuild the sprite.
	/// </summary>
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public tk2dSpriteCollectionData Collection;
	public int spriteId;

	// tk2d sprites require a MeshRenderer: one added at run time brings its renderer along.
	void Awake() {
		if(GetComponent<Renderer>() == null) gameObject.AddComponent<MeshRenderer>();
	}

}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTextMesh : MonoBehaviour {
	[SerializeField] string mText = string.Empty;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public string text {
		get { return mText; }
		set { mText = value ?? string.Empty; }
	}
	/// <summary>
	/// Does nothing in this stub, while tk2d's Commit builds the text mesh from the pending changes
	/// to its text and settings.
	/// </summary>
	public void Commit() { }
}

public class tk2dCamera : MonoBehaviour { }

public class tk2dSpriteAnimationFrame {
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
}

public class tk2dSpriteAnimationClip {
	public enum WrapMode { Loop, LoopSection, Once, PingPong, RandomFrame, RandomLoop, Single }
	public string name;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 15f;
	public WrapMode wrapMode = WrapMode.Once;

	public tk2dSpriteAnimationFrame GetFrame(int frame) { return frames[frame]; }
	/// <summary>
	/// PingPong, LoopSection and RandomLoop all run here as a plain loop from the first frame, and
	/// RandomFrame and Single as one pass, while tk2d plays PingPong forward and back, repeats
	/// LoopSection from its loop start and picks frames at random for the random modes.
	/// </summary>
	public bool loops { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.LoopSection || wrapMode == WrapMode.RandomLoop || wrapMode == WrapMode.PingPong; } }
}

public class tk2dSpriteAnimation : MonoBehaviour {
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public int GetClipIdByName(string name) {
		for(int i = 0; i < clips.Length; i++) if(clips[i] != null && clips[i].name == name) return i;
		return -1;
	}
	public tk2dSpriteAnimationClip GetClipByName(string name) {
		int id = GetClipIdByName(name);
		return id < 0 ? null : clips[id];
	}
	public tk2dSpriteAnimationClip GetClipById(int id) {
		return id >= 0 && id < clips.Length ? clips[id] : null;
	}
}

public class tk2dSpriteAnimator : MonoBehaviour {
	public tk2dSpriteAnimation Library;
	public int DefaultClipId;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	tk2dSpriteAnimationClip currentClip;
	float clipTime;
	int currentFrame;
	bool playing, paused;

	public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }
	public int CurrentFrame { get { return currentFrame; } }
	public bool Paused { get { return paused; } }
	public tk2dSpriteAnimationClip DefaultClip { get { return GetClipById(DefaultClipId); } }
	public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }

	public tk2dSpriteAnimationClip GetClipById(int id) { return Library != null ? Library.GetClipById(id) : null; }
	public tk2dSpriteAnimationClip GetClipByName(string name) { return Library != null ? Library.GetClipByName(name) : null; }


	public void Play() { Play(currentClip ?? DefaultClip); }
	public void Play(string name) {
		tk2dSpriteAnimationClip clip = GetClipByName(name);
		if(clip == null) {
			Debug.LogError("Unable to find clip named '" + name + "' in library of " + gameObject.name);
			return;
		}
		Play(clip);
	}
	/// <summary>Starts the clip from its first frame, unless it is the clip already playing.</summary>
	public void Play(tk2dSpriteAnimationClip clip) {
		if(clip == null) return;
		if(clip == currentClip && playing && !paused) return;
		PlayFromFrame(clip, 0);
	}
	public void PlayFromFrame(int frame) { PlayFromFrame(currentClip ?? DefaultClip, frame); }
	public void PlayFromFrame(tk2dSpriteAnimationClip clip, int frame) {
		if(clip == null) return;
		currentClip = clip;
		playing = true;
		paused = false;
		SetFrame(frame);
	}
	public void Stop() { playing = false; paused = false; }
	public void Pause() { paused = true; }
	public void Resume() { paused = false; }
	public bool IsPlaying(string name) { return playing && currentClip != null && currentClip.name == name; }
	public bool IsPlaying(tk2dSpriteAnimationClip clip) { return playing && currentClip == clip; }

	public void SetFrame(int frame) {
		if(currentClip == null || currentClip.frames.Length == 0) return;
		currentFrame = Mathf.Clamp(frame, 0, currentClip.frames.Length - 1);
		clipTime = currentFrame;
		ShowFrame();
	}

	void ShowFrame() {
		tk2dSpriteAnimationFrame f = currentClip.frames[currentFrame];
		tk2dBaseSprite s = Sprite;
		if(f != null && s != null) {
			s.Collection = f.spriteCollection;
			s.spriteId = f.spriteId;
		}
	}

	void LateUpdate() {
		if(!playing || paused || currentClip == null) return;
		int count = currentClip.frames.Length;
		if(count == 0) return;
		clipTime += Time.deltaTime * currentClip.fps;
		int frame = (int)clipTime;
		if(frame >= count) {
			if(currentClip.loops) {
				clipTime %= count;
				frame = (int)clipTime;
			} else {
				frame = count - 1;
				SetCurrent(frame);
				playing = false;
				if(AnimationCompleted != null) AnimationCompleted(this, currentClip);
				return;
			}
		}
		SetCurrent(frame);
	}

	void SetCurrent(int frame) {
		if(frame == currentFrame) return;
		currentFrame = frame;
		ShowFrame();
	}
}
