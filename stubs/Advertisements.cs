// A plain stand-in for the Unity Ads service (UnityEngine.Advertisements), not the service: no network and
// no real ad. Show writes a line to standard output naming the placement and reports the ad as watched.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static bool ready;
		public static bool isShowing { get; private set; }

		public static void Initialize(string gameId, bool testMode) { ready = true; }
		public static bool IsReady() => ready;

		public static void Show(string placementId, ShowOptions options) {
			isShowing = true;
			Console.WriteLine("[ad: " + placementId + "]");
			isShowing = false;
			options.resultCallback(ShowResult.Finished);
		}
	}
}
