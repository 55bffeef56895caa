// Stand-in for Unity Ads (UnityEngine.Advertisements): a rewarded video that is ready, plays for
// a moment of real time and reports Finished.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		const float videoLength = 1f;
		static ShowOptions showing;
		static float endsAt;
		static bool hooked;

		public static bool isInitialized { get; private set; }
		public static bool isShowing { get { return showing != null; } }

		public static void Initialize(string gameId, bool testMode) {
			isInitialized = true;
			Debug.Log("[ads] Unity Ads initialized");
		}
		public static bool isReady() { return isReady(null); }
		public static bool isReady(string zoneId) { return isInitialized && showing == null; }

		/// <summary>
		/// Every video reports Finished after one second of unscaled time, while Unity Ads can also
		/// report Skipped or Failed.
		/// </summary>
		public static void Show(string zoneId, ShowOptions options) {
			Debug.Log("[ads] playing video " + (zoneId ?? "default"));
			showing = options ?? new ShowOptions();
			endsAt = Time.unscaledTime + videoLength;
			if(!hooked) { hooked = true; PlayerLoop.afterUpdate += Tick; }
		}

		static void Tick() {
			if(showing == null || Time.unscaledTime < endsAt) return;
			ShowOptions done = showing;
			showing = null;
			Debug.Log("[ads] video finished");
			if(done.resultCallback != null) done.resultCallback(ShowResult.Finished);
		}
	}
}
