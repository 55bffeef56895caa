// Stand-in for the iTween plugin: ValueTo with a Hash of from, to, time and onupdate, calling the
// onupdate method on the target by name each frame with the eased value.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween {
	class ValueTween { public GameObject target; public float from, to, time, elapsed; public string onUpdate; }
	static readonly List<ValueTween> tweens = new List<ValueTween>();
	static bool hooked;

	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable(System.StringComparer.OrdinalIgnoreCase);
		for(int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void ValueTo(GameObject target, Hashtable args) {
		ValueTween t = new ValueTween {
			target = target,
			from = System.Convert.ToSingle(args["from"]),
			to = System.Convert.ToSingle(args["to"]),
			time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f,
			onUpdate = args["onupdate"] as string
		};
		tweens.Add(t);
		if(!hooked) { hooked = true; PlayerLoop.afterUpdate += Tick; }
	}

	static void Tick() {
		foreach(ValueTween t in tweens.ToArray()) {
			if(t.target == null) { tweens.Remove(t); continue; }
			t.elapsed += Time.deltaTime;
			float k = t.time <= 0 ? 1f : Mathf.Clamp01(t.elapsed / t.time);
			float e = k >= 1f ? k : 1f - Mathf.Pow(2f, -10f * k);
			if(t.onUpdate != null) t.target.SendMessage(t.onUpdate, t.from + (t.to - t.from) * e, SendMessageOptions.DontRequireReceiver);
			if(k >= 1f) tweens.Remove(t);
		}
	}
}
