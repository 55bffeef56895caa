// Stand-in for the FingerGestures plugin: the finger event and gesture types the scripts receive,
// and the global events through which the touch device (here, the host) reports them. The
// project's BelviriaFingerGesture decides which object gets them as messages.
using System;
using UnityEngine;

public class FingerGestures {
	public class Finger {
		public int Index;
		public Finger(int index) { Index = index; }
	}

	public static event Action<FingerEvent> OnFingerEvent;
	public static event Action<Gesture> OnGestureEvent;

	/// <summary>Reports a finger event from the touch device.</summary>
	public static void Fire(FingerEvent e) { if(OnFingerEvent != null) OnFingerEvent(e); }
	/// <summary>Reports a recognized gesture from the touch device.</summary>
	public static void Fire(Gesture g) { if(OnGestureEvent != null) OnGestureEvent(g); }
}

public enum FingerMotionPhase { None, Started, Updated, Ended }
public enum ContinuousGesturePhase { None, Started, Updated, Ended }

public abstract class FingerEvent {
	public GameObject Selection;
	public Vector2 Position;
	public FingerGestures.Finger Finger;
	/// <summary>The message a receiver gets, e.g. "OnFingerDown".</summary>
	public abstract string Name { get; }
}
public class FingerDownEvent : FingerEvent { public override string Name { get { return "OnFingerDown"; } } }
public class FingerUpEvent : FingerEvent {
	public float TimeHeldDown;
	public override string Name { get { return "OnFingerUp"; } }
}
public class FingerHoverEvent : FingerEvent { public override string Name { get { return "OnFingerHover"; } } }
public class FingerMotionEvent : FingerEvent {
	public FingerMotionPhase Phase;
	public override string Name { get { return "OnFingerMove"; } }
}

public abstract class Gesture {
	public GameObject Selection;
	public Vector2 Position;
	public abstract string Name { get; }
}
public class TapGesture : Gesture { public override string Name { get { return "OnTap"; } } }
public class PinchGesture : Gesture {
	public ContinuousGesturePhase Phase;
	public float Delta;
	public override string Name { get { return "OnPinch"; } }
}
