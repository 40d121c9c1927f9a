// Stand-in for the Google Mobile Ads plug-in (an ad service): a banner prints a line when it comes on or goes off
// the screen.
using System;

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		readonly string adUnitId;
		bool shown;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request) { }

		public void Show() { Set(true); }

		public void Hide() { Set(false); }

		void Set(bool show)
		{
			if (show != shown) Console.WriteLine("[AdMob] " + (show ? "show" : "hide") + " banner " + adUnitId);
			shown = show;
		}
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Top, Bottom }

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class InterstitialAd
	{
	}
}
