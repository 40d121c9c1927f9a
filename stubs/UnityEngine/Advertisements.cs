// Stand-in for Unity's ads package (namespace UnityEngine.Advertisements): there is no ad network here, so
// no ad is ever ready and a show answers Failed.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public static class Advertisement
	{
		public static bool isReady(string zoneId) { return false; }
		public static void Show(string zoneId, Action<ShowResult> resultCallback)
		{
			Console.WriteLine("[Ads] no ad network: " + zoneId);
			if (resultCallback != null) resultCallback(ShowResult.Failed);
		}
	}
}
