// Stand-in for the MoPub Android ads plug-in: a request loads at once and a shown interstitial is
// dismissed, each answered on a later frame.
using System;
using UnityEngine;

// Some events are only subscribed to: nothing here raises them.
#pragma warning disable CS0067
public static class MoPubManager
{
	public static event Action onInterstitialLoadedEvent;
	public static event Action onInterstitialFailedEvent;
	public static event Action onInterstitialDismissedEvent;
	public static event Action onInterstitialClickedEvent;

	internal static void RaiseLoaded() { onInterstitialLoadedEvent?.Invoke(); }
	internal static void RaiseDismissed() { onInterstitialDismissedEvent?.Invoke(); }
}

public static class MoPubAndroid
{
	public static void requestInterstitialAd(string adUnitId, string keywords)
	{
		Console.WriteLine("[MoPub] request interstitial " + adUnitId);
		Engine.Later(MoPubManager.RaiseLoaded);
	}
}

public static class MoPub
{
	public static void showInterstitialAd(string adUnitId)
	{
		Console.WriteLine("[MoPub] show interstitial " + adUnitId);
		Engine.Later(MoPubManager.RaiseDismissed);
	}
}
