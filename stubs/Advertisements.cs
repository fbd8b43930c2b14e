// Stand-in for the engine's ad service (UnityEngine.Advertisements). No ad network is here: it says which ad
// it would show and reports a shown ad as watched to the end. It is ready once initialised, unless the host
// or a test sets noFill.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isInitialized;
		public static bool noFill;

		public static void Initialize() { isInitialized = true; Debug.Log("ads initialised"); }
		public static bool IsReady() => isInitialized && !noFill;

		public static void Show(string placementId, ShowOptions options = null)
		{
			bool shown = IsReady();
			Engine.Say(shown ? "ad " + (placementId ?? "video") : "no ad ready");
			if (options != null && options.resultCallback != null) options.resultCallback(shown ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
