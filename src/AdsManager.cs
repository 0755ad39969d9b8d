/*
 * Routes game requests for banner, interstitial and rewarded ads to either AdMob (Google Mobile
 * Ads) or Unity Ads through one persistent singleton component. Every public load, show and query
 * method first checks the player-stored AdsEnabled flag, then uses AdMob when UseAdmob is set and
 * Unity Ads only otherwise. Start runs Init, which sets up the chosen SDK, then starts a coroutine
 * that requests new interstitial and rewarded ads every AutoLoadTime seconds. SDK callbacks funnel
 * into three private methods that raise the public UnityEvents and request the next ad, so game
 * code listens to those events rather than to either SDK.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine.Events;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{

    /// <summary>
    /// Holds the first AdsManager to run Awake; later copies destroy their own GameObject, so
    /// callers reach the manager through this field.
    /// </summary>
    public static AdsManager instance = null;

    /// <summary>
    /// When both provider flags are true, AdMob wins in every dispatch method; HandleRemoteSettings
    /// can overwrite both flags at runtime.
    /// </summary>
    [SerializeField]
    private bool UseAdmob = true;
    [SerializeField]
    private bool UseUnityAds;
    [SerializeField]
    private bool AutoBanner = true;
    /// <summary>
    /// In Init this replaces the three configured AdMob unit IDs with fixed test IDs, and it is
    /// passed as the test flag to Advertisement.Initialize.
    /// </summary>
    [SerializeField]
    private bool TestMode;

    [SerializeField]
    private string Admob_AppID;
    [SerializeField]
    private string Admob_BannerID;
    [SerializeField]
    private string Admob_InterstitialID;
    [SerializeField]
    private string Admob_RewardedID;

    [SerializeField]
    private string UnityAds_GameID;
    [SerializeField]
    private string UnityAds_IntersitialID = "video";
    [SerializeField]
    private string UnityAds_RewardedID = "rewardedVideo";

    /// <summary>
    /// Seconds between automatic reload attempts in AutoLoadAds; zero or a negative value means
    /// Start never starts that coroutine.
    /// </summary>
    [SerializeField]
    private float AutoLoadTime = 5f;

    //Admob Vars
    private BannerView AdMob_bannerView;
    /// <summary>
    /// Created once by AdMob_RequestInterstitial and reused for every reload; it is null until
    /// AdMob_Init has run, so the AdMob load, show and IsLoaded paths need Init first.
    /// </summary>
    private InterstitialAd AdMob_interstitial;

    // Events
    public UnityEvent RewardedAdComplete;
    /// <summary>
    /// Raised from RewardedAd_Closed, which runs for every AdMob rewarded-video dismissal and for a
    /// Unity Ads rewarded show that failed.
    /// </summary>
    public UnityEvent RewardedAdSkipped;
    public UnityEvent InterstitialClosed;
    private RewardBasedVideoAd AdMob_rewardBasedVideo;

    public bool AdsEnabled
    {
        // Stored in PlayerPrefs so the choice survives restarts; a missing key reads as 1, so ads
        // start enabled.
        get { return PlayerPrefs.GetInt("AdsEnabled", 1) > 0; }
        set { if (value == true)
            {
                PlayerPrefs.SetInt("AdsEnabled", 1);
            }
            else
            {
                // Banners are removed at once when ads are turned off, since the other methods
                // only stop new requests and nothing else removes a banner that is already
                // showing.
                DestroyBanners();
                PlayerPrefs.SetInt("AdsEnabled", 0);
            } }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);
    }

    public bool bannerIsHidden;

    private void HandleRemoteSettings(bool wasUpdatedFromServer, bool settingsChanged, int serverResponse)
    {
        // Each flag falls back to its current value when the remote key is absent, so a missing
        // key leaves the Inspector setting unchanged.
        UseAdmob = UnityEngine.RemoteSettings.GetBool("UseAdmob", UseAdmob);
        UseUnityAds = UnityEngine.RemoteSettings.GetBool("UseUnityAds", UseUnityAds);
    }

    // Use this for initialization
    void Start()
    {
        // Subscribed before the AdsEnabled check, so remote provider flags are still applied when
        // ads are off.
        RemoteSettings.Completed += HandleRemoteSettings;

        if (!AdsEnabled)
        {
            return;
        }

        Init();

        if (AutoLoadTime > 0)
        {
            StartCoroutine(AutoLoadAds());
        }
    }

    /// <summary>
    /// Runs for the life of the component; with AutoLoadTime 5 it calls LoadInterstitial and
    /// LoadRewarded at 5 s, 10 s, 15 s and so on, whether or not an ad is already loaded.
    /// </summary>
    IEnumerator AutoLoadAds()
    {
        while (true)
        {
            yield return new WaitForSeconds(AutoLoadTime);
            LoadInterstitial();
            LoadRewarded();
        }
    }

    public void LoadInterstitial()
    {
        if (!AdsEnabled)
        {
            return;
        }

        if (UseAdmob)
        {
            Admob_LoadInterstitial();
        }
        else if (UseUnityAds)
        {
        }
    }

    public void LoadRewarded()
    {
        if (!AdsEnabled)
        {
            return;
        }

        if (UseAdmob)
        {
            Admob_LoadRewarded();
        }
        else if (UseUnityAds)
        {
        }
    }

    /// <summary>
    /// Not gated by AdsEnabled, so the AdsEnabled setter can call it while turning ads off.
    /// </summary>
    public void DestroyBanners()
    {
        if (UseAdmob)
        {
            AdMob_DestroyBanners();
        }
    }

    public void Init()
    {
        // The test IDs must be in place before AdMob_Init, because that call builds the banner,
        // interstitial and rewarded requests from these fields.
        if (TestMode)
        {
            //Admob test IDs
            Admob_BannerID = "ca-app-pub-3940256099942544/6300978111";
            Admob_InterstitialID = "ca-app-pub-3940256099942544/8691691433";
            Admob_RewardedID = "ca-app-pub-3940256099942544/5224354917";
        }
        if (UseAdmob)
        {
            AdMob_Init();
        }
        else if (UseUnityAds)
        {
            UnityAds_Init();
        }

    }

    /// <summary>
    /// With AdMob this shows the loaded interstitial; closing it loads the next one.
    /// </summary>
    public void ShowInterstitial()
    {
        if (!AdsEnabled)
        {
            return;
        }
        if (UseAdmob)
        {
            AdMob_ShowInterstitial();
        }
        else if (UseUnityAds)
        {
            UnityAds_ShowInterstitial();
        }
    }

    /// <summary>
    /// Reports false when ads are disabled or neither provider flag is set, so callers can use it
    /// as a guard before ShowInterstitial.
    /// </summary>
    public bool IsInterstitialAdLoaded()
    {
        if (!AdsEnabled)
        {
            return false;
        }
        if (UseAdmob)
        {
            return AdMob_IsInterstitialLoaded();
        }
        else if (UseUnityAds)
        {
            return Advertisement.IsReady(UnityAds_IntersitialID);
        }
        return false;
    }

    public bool IsRewardedAdLoaded()
    {
        if (!AdsEnabled)
        {
            return false;
        }
        if (UseAdmob)
        {
            return AdMob_IsRewardedLoaded();
        }
        else if (UseUnityAds)
        {
            return Advertisement.IsReady(UnityAds_RewardedID);
        }
        return false;
    }

    /// <summary>
    /// The Unity Ads path checks readiness itself and only logs when the rewarded placement is not
    /// ready; IsRewardedAdLoaded tells callers beforehand whether anything will show.
    /// </summary>
    public void ShowRewarded()
    {
        if (!AdsEnabled)
        {
            return;
        }
        if (UseAdmob)
        {
            AdMob_ShowRewarded();
        }
        else if (UseUnityAds)
        {
            UnityAds_ShowRewarded();
        }
    }

    /// <summary>
    /// With AdMob each call builds a fresh banner, destroying the previous one first, so repeated
    /// calls never stack banners.
    /// </summary>
    public void ShowBanner()
    {
        if (!AdsEnabled)
        {
            return;
        }

        if (UseAdmob)
        {
            AdMob_RequestBanner();
        }
    }

    /// <summary>
    /// The next interstitial is requested right after listeners run, so a new ad can be ready for
    /// the following ShowInterstitial.
    /// </summary>
    private void InterstitialAd_Closed()
    {
        if (InterstitialClosed != null)
        {
            InterstitialClosed.Invoke();
        }
        LoadInterstitial();
    }

    private void RewardedAd_Closed()
    {
        if (RewardedAdSkipped != null)
        {
            RewardedAdSkipped.Invoke();
        }

        LoadRewarded();
    }

    /// <summary>
    /// Runs for an AdMob reward and for a finished Unity Ads show; listeners are invoked before the
    /// next rewarded ad is requested.
    /// </summary>
    private void RewardedAd_Complete()
    {
        if (RewardedAdComplete != null)
        {
            RewardedAdComplete.Invoke();
        }

        LoadRewarded();
    }

    #region Admob

    /// <summary>
    /// The banner, when AutoBanner is on, and the interstitial are requested right away, so the
    /// banner shows as soon as it loads.
    /// </summary>
    private void AdMob_Init()
    {


        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(Admob_AppID);

        if (AutoBanner)
            AdMob_RequestBanner();

        AdMob_RequestInterstitial();

        // Handlers are added to the shared rewarded singleton on each call, so AdMob
        // initialization should run only once or each rewarded event would reach its handlers
        // several times.
        Admob_InitRewarded();

    }

    private void AdMob_ShowBanner()
    {
        AdMob_bannerView.Show();
    }

    private void AdMob_DestroyBanners()
    {
        if (AdMob_bannerView != null)
            AdMob_bannerView.Destroy();
    }

    //Banner Methods

    private void AdMob_RequestBanner()
    {
        // Any earlier banner is destroyed first so only one AdMob banner view exists at a time.
        AdMob_DestroyBanners();

        // Create a 320x50 banner at the bottom of the screen.
        AdMob_bannerView = new BannerView(Admob_BannerID, AdSize.Banner, AdPosition.Bottom);
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Register for ad events.
        AdMob_bannerView.OnAdLoaded += OnBannerLoaded;
        AdMob_bannerView.OnAdFailedToLoad += OnBannerFailedToLoad;
        // Load a banner ad.
        AdMob_bannerView.LoadAd(request);
    }

    private void OnBannerLoaded(object sender, System.EventArgs eventArgs)
    {
        Debug.Log("Admob banner loaded");
    }

    private void OnBannerFailedToLoad(object sender, System.EventArgs eventArgs)
    {
        Debug.Log("Admob banner failed to load.");
    }


    //Interstitial methods

    private void AdMob_ShowInterstitial()
    {
        // If nothing is loaded the call returns silently; the auto-load loop or the closed handler
        // supplies the next ad.
        if (AdMob_interstitial.IsLoaded())
        {
            AdMob_interstitial.Show();
        }
    }

    private bool AdMob_IsInterstitialLoaded()
    {
        return AdMob_interstitial.IsLoaded();
    }

    private void AdMob_RequestInterstitial()
    {

        // Initialize an InterstitialAd.
        AdMob_interstitial = new InterstitialAd(Admob_InterstitialID);

        // Called when an ad request has successfully loaded.
        AdMob_interstitial.OnAdLoaded += AdMob_Interstitial_OnAdLoaded;
        // Called when an ad request failed to load.
        AdMob_interstitial.OnAdFailedToLoad += AdMob_Interstitial_OnAdFailedToLoad;
        // Called when an ad is shown.
        AdMob_interstitial.OnAdOpening += AdMob_Interstitial_OnAdOpened;
        // Called when the ad is closed.
        AdMob_interstitial.OnAdClosed += AdMob_Interstitial_OnAdClosed;
        // Called when the ad click caused the user to leave the application.
        AdMob_interstitial.OnAdLeavingApplication += AdMob_Interstitial_OnAdLeavingApplication;

        // Loads right after wiring the handlers, so the closed handler is attached before the
        // first ad can be shown.
        Admob_LoadInterstitial();
    }

    private void Admob_LoadInterstitial()
    {

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        AdMob_interstitial.LoadAd(request);
    }

    #region Interstitial callback handlers

    private void AdMob_Interstitial_OnAdLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");

    }

    private void AdMob_Interstitial_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleFailedToReceiveAd event received with message: "
                            + args.Message);
    }

    private void AdMob_Interstitial_OnAdOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    private void AdMob_Interstitial_OnAdClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
        InterstitialAd_Closed();
    }

    private void AdMob_Interstitial_OnAdLeavingApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeavingApplication event received");
    }

    #endregion

    //Rewarded Methods

    private void AdMob_ShowRewarded()
    {
        AdMob_rewardBasedVideo.Show();
    }

    private bool AdMob_IsRewardedLoaded()
    {
        return AdMob_rewardBasedVideo.IsLoaded();
    }

    void Admob_InitRewarded()
    {

        // Get singleton reference.
        AdMob_rewardBasedVideo = RewardBasedVideoAd.Instance;

        // RewardBasedVideoAd is a singleton, so handlers should only be registered once.
        AdMob_rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        AdMob_rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        AdMob_rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        AdMob_rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        AdMob_rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        AdMob_rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        AdMob_rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        // The first rewarded load starts here; later loads come from the reload loop and from the
        // reward and close handlers.
        Admob_LoadRewarded();
    }

    private void Admob_LoadRewarded()
    {

        // Create empty video ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // The unit ID goes with each load call rather than at construction, as the singleton API
        // takes it.
        AdMob_rewardBasedVideo.LoadAd(request, Admob_RewardedID);
    }

    #region Rewarded callback handlers

    void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
    }

    void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
        RewardedAd_Closed();
    }

    void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // The reward is passed on to game code before logging; the amount and type from AdMob are
        // only logged, not forwarded.
        RewardedAd_Complete();
        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for "
                        + args.Amount.ToString() + " " + args.Type);
    }

    void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }

    #endregion

    #endregion

    #region Unity Ads
    void UnityAds_Init()
    {
        Advertisement.Initialize(UnityAds_GameID, TestMode);
    }

    void UnityAds_ShowInterstitial()
    {
        // Waits in a coroutine instead of giving up when the placement is not ready; no
        // ShowOptions are passed, so InterstitialClosed is not raised on this path.
        StartCoroutine(UnityAds_ShowAdWhenReady(UnityAds_IntersitialID));
    }

    /// <summary>
    /// Polls every 0.15 seconds, about six to seven times a second, until the placement reports
    /// ready, then shows it once.
    /// </summary>
    IEnumerator UnityAds_ShowAdWhenReady(string placementID)
    {
        while (!Advertisement.IsReady(placementID))
        {
            yield return new WaitForSeconds(0.15f);
        }

        Advertisement.Show(placementID);
    }

    public void UnityAds_ShowRewarded()
    {
        if (Advertisement.IsReady(UnityAds_RewardedID))
        {
            var options = new ShowOptions { resultCallback = UnityAds_HandleShowResult };
            Advertisement.Show(UnityAds_RewardedID, options);
        }
        else
        {
            Debug.Log("REWARDED UNITY AD NOT READY");
        }
    }

    void UnityAds_HandleShowResult(ShowResult result)
    {
        // Only Finished and Failed are handled; a Skipped result raises no event and triggers no
        // reload.
        switch (result)
        {
            case ShowResult.Finished:
                RewardedAd_Complete();
                break;
            case ShowResult.Failed:
                RewardedAd_Closed();
                break;
        }
    }

    #endregion
}
