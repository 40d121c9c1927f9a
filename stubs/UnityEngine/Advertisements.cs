// Stand-in for Unity's ads package (namespace UnityEngine.Advertisements), an ad service: a video is ready while
// online; showing one prints a line and answers Finished on a later frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public static class Advertisement
	{
		public static bool isReady(string zoneId) { return Application.internetReachability != NetworkReachability.NotReachable; }

		public static void Show(string zoneId, Action<ShowResult> resultCallback)
		{
			Console.WriteLine("[Ads] show video " + zoneId);
			if (resultCallback != null) Engine.Later(() => resultCallback(ShowResult.Finished));
		}
	}
}
