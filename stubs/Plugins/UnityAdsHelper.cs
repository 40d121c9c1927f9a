// Stand-in for the Unity Ads helper script: shows through Advertisement and prints the result.
using System;
using UnityEngine.Advertisements;

public static class UnityAdsHelper
{
	public static void ShowAd(string zone, Action<ShowResult> handler)
	{
		Advertisement.Show(zone, handler);
	}

	public static void _handleFinished(ShowResult result)
	{
		Console.WriteLine("[Ads] " + result);
	}
}
