/*
 * Keeps one persistent ad controller that shows a bottom banner through BannerView and manages an
 * interstitial through MoPubManager events. Start picks the unit IDs by the platform check,
 * subscribes the handlers and requests the first interstitial. The static flag
 * isInterstititialLoaded is set by the loaded handler and cleared on failure, dismissal, click or
 * after showing. ShowInterstitialAD shows an ad only when that flag is set and the shared time
 * counter has reached its timer. The dismiss and click handlers request the next ad through the
 * static ads field, so Awake must have assigned it first.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdsCustom : MonoBehaviour
{

    /// <summary>
    /// Singleton set in Awake; the static event handlers reach the live instance through it.
    /// </summary>
    public static AdsCustom ads;
    private BannerView bannerView = null;
    private InterstitialAd interstitial;
    /// <summary>
    /// Static because the handlers that change it are static.
    /// </summary>
    private static bool isInterstititialLoaded = false;


    private string bannerID = "YOUR_MOPUB_BANNER_AD_UNIT_ID";
    private string interstitialID = "YOUR_MOPUB_INTERSTITIAL_AD_UNIT_ID_ANDROID";
    private bool bShowAds = true;
    /// <summary>
    /// While false, ShowBannerAd returns without creating or showing a banner.
    /// </summary>
    private bool isShowingad = true;

	// Use this for initialization
	void Awake ()
	{
        // make this game object persist across scene loads. 
        if (ads == null)
        {
            // The first instance survives scene loads; a later copy destroys its own game object,
            // so only one controller stays.
            DontDestroyOnLoad(gameObject);
            ads = this;
        }
        else if (ads != this)
        {
            Destroy(gameObject);
        }
	}
	
	void Start ()
    {
        Application.targetFrameRate = 60;
        GameConstants.isAndroidPhone = GameConstants.IsAndroidPhone();
        if (GameConstants.isAndroidPhone)
        {
            bannerID = "YOUR_ADMOB_BANNER_AD_UNIT_ID_ANDROID";
            interstitialID = "YOUR_MOPUB_INTERSTITIAL_AD_UNIT_ID_ANDROID";
        }
        else
        {
            bannerID = "YOUR_ADMOB_BANNER_AD_UNIT_ID_OTHER";
            interstitialID = "YOUR_MOPUB_INTERSTITIAL_AD_UNIT_ID_OTHER";

        }
        if (PlayerPrefs.GetInt("ShowAds", 0) == 1)
        {
            bShowAds = true;
        }

        MoPubManager.onInterstitialLoadedEvent += HandleonInterstitialLoadedEvent;
        MoPubManager.onInterstitialFailedEvent += HandleonInterstitialFailedEvent;
        MoPubManager.onInterstitialDismissedEvent += HandleonInterstitialDismissEvent;
        MoPubManager.onInterstitialClickedEvent += HandleonInterstitialClickedEvent;

        MoPubAndroid.requestInterstitialAd(interstitialID, string.Empty);
	}

    public void ShowBannerAd()
    {
        if (!isShowingad)
        {
            return;
        }
        // The banner is created and loaded only once; later calls just call Show, and HideBannerAd
        // keeps the same view for reuse.
        if (bannerView == null)
        {
            bannerView = new BannerView(bannerID, AdSize.SmartBanner, AdPosition.Bottom);
            bannerView.LoadAd(new AdRequest.Builder().Build());
        }
        bannerView.Show();
    }

    public void HideBannerAd()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    public void RequestInterstitialAd()
    {
        print("bShowAds - " + bShowAds + "RequestInterstitialAd - ");
        // The loaded and failed handlers unsubscribe themselves after firing, so they are added
        // again here or the next result would go unheard.
        MoPubManager.onInterstitialLoadedEvent += HandleonInterstitialLoadedEvent;
        MoPubManager.onInterstitialFailedEvent += HandleonInterstitialFailedEvent;

        MoPubAndroid.requestInterstitialAd(interstitialID, string.Empty);
    }

    private static void HandleonInterstitialDismissEvent()
    {
        ads.RequestInterstitialAd();
        isInterstititialLoaded = false;
    }

    private static void HandleonInterstitialClickedEvent()
    {
        ads.RequestInterstitialAd();
        isInterstititialLoaded = false;
    }

    private static void HandleonInterstitialFailedEvent()
    {
        MoPubManager.onInterstitialFailedEvent -= HandleonInterstitialFailedEvent;
        MoPubManager.onInterstitialLoadedEvent -= HandleonInterstitialLoadedEvent;
        isInterstititialLoaded = false;
    }

    private static void HandleonInterstitialLoadedEvent()
    {
        MoPubManager.onInterstitialFailedEvent -= HandleonInterstitialFailedEvent;
        MoPubManager.onInterstitialLoadedEvent -= HandleonInterstitialLoadedEvent;
        isInterstititialLoaded = true;
    }

    public void ShowInterstitialAD()
    {
        print("bShowAds - " + bShowAds + "isInterstititialLoaded - " + isInterstititialLoaded);
        // For example, with interstitialTimer 30 and a count of 25, nothing is shown even if an ad
        // is loaded; once the count reaches 30, the ad shows and the count restarts at 0.
        if (GameConstants.interstitialTimeCount >= GameConstants.interstitialTimer && isInterstititialLoaded)
        {
            GameConstants.interstitialTimeCount = 0;
            Debug.Log("show interstitial called");
            MoPub.showInterstitialAd(interstitialID);

            // Cleared right away so a second call cannot show again before a new load event
            // arrives.
            isInterstititialLoaded = false;
        }
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
     
    }

    void onAdEndEvent()
    {
    }
}
