// Stand-in for the Google Mobile Ads plug-in: the scripts only declare fields of these types.
namespace GoogleMobileAds.Api
{
	public class BannerView
	{
	}

	public class InterstitialAd
	{
	}
}
