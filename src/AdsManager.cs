/*
 * Runs the game's banner, interstitial and rewarded-video ads through the MoPub Android SDK and
 * records ad milestones as AppsFlyer events. Awake sets the static instance, starts the SDK and
 * seeds default config strings; when the SDK reports initialization, InitAds loads plugins and
 * requests the first interstitial and rewarded video. Each frame Update measures time since the
 * saved login, adopts server or default config once, then counts down the interstitial cooldown.
 * Show requests pass purchase, login-age and cooldown gates, while SDK callbacks maintain the
 * loading/loaded flags and the reward result that callers poll.
 */
using System.Collections.Generic;
using UnityEngine;
using MoPubInternal.ThirdParty.MiniJSON;
using System;
public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened manager.
    /// </summary>
    public static AdsManager Instance;
    //插屏广告 CD间隔时间
    float InterstitialAd_CDTime=0;
    /// <summary>
    /// Cooldown length in seconds, taken from the third field of screenAd. While it is zero, Update
    /// keeps trying to apply a configuration and both IsAllowShow checks return false.
    /// </summary>
    int InterstitialAd_CDTimeMax=0;
    /// <summary>
    /// Set when a request goes out and cleared by the loaded, failed and shown callbacks; it blocks
    /// duplicate requests unless LoadInterstitialAd is forced.
    /// </summary>
    private bool interstitialIsLoading = false;
    /// <summary>
    /// bannerAd is read as "days,hours"; screenAd as "days,hours,cooldownSeconds,startMode", where
    /// a fourth field of "0" lets the first interstitial show without waiting.
    /// </summary>
    public AdConf UseAdConf;
    /// <summary>
    /// True from the loaded callback until the ad is shown, fails or expires; while true
    /// LoadInterstitialAd issues no new request.
    /// </summary>
    bool interstitialIsLoaded = false;
    /// <summary>
    /// Reset to 0 when a video loads or a show starts, set to 1 by the reward callback, and turned
    /// from 0 into 2 when the video closes without a reward.
    /// </summary>
    int getRewardResult = 0; //0还没有 1 获取成功 2获取失败
    /// <summary>
    /// Recomputed every frame while SaveManager has a login time; otherwise it keeps its last
    /// value.
    /// </summary>
    public double LoginSec = 0;

    /// <summary>
    /// Banner threshold cached by IsAllowShowBanner; while it is zero Update's banner retry branch
    /// is skipped.
    /// </summary>
    double BannerAllSec = 0;
    // Non-serialized fields
    // AdUnits
    private readonly string[] _bannerAdUnits = new string[] { "YOUR_BANNER_AD_UNIT_ID" };
    /// <summary>
    /// Element 0 is also the ad unit handed to SDK initialization in Awake.
    /// </summary>
    private readonly string[] _interstitialAdUnits = new string[] { "YOUR_INTERSTITIAL_AD_UNIT_ID" };
    private readonly string[] _rewardedVideoAdUnits = new string[] { "YOUR_REWARDED_VIDEO_AD_UNIT_ID" };
    private readonly string[] _rewardedRichMediaAdUnits = new string[] { "YOUR_REWARDED_RICH_MEDIA_AD_UNIT_ID" };


    // Timing
    private System.DateTime interstitialLoadBeginTime = System.DateTime.Now;

    /// <summary>
    /// Dereferences GameManager.Instance, so that object must already exist when this component
    /// awakes.
    /// </summary>
    void Awake()
    {
        Instance = this;
        // Initialize MoPub Sdk
        var sdkAdUnitId = _interstitialAdUnits[0];
        // InitAds runs only after the SDK raises OnSdkInitializedEvent, which is subscribed in
        // OnEnable.
        MoPubAndroid.InitializeSdk(sdkAdUnitId);

        // With these defaults the banner threshold is (1-1)*86400 + 0*3600 = 0 seconds, and
        // screenAd gives a 1-second cooldown that starts expired.
        UseAdConf.bannerAd = "1,0";
        UseAdConf.screenAd = "1,0,1,0";
        // Non-empty GameManager values override the defaults; Update may later replace the whole
        // UseAdConf with the server config.
        if (!string.IsNullOrEmpty(GameManager.Instance.bannerAd))
        {
            UseAdConf.bannerAd = GameManager.Instance.bannerAd;
        }
        if (!string.IsNullOrEmpty(GameManager.Instance.screenAd))
        {
            UseAdConf.screenAd = GameManager.Instance.screenAd;
        }
    }
    // Enable subscribing to events MoPub events as soon as object is enabled
    void OnEnable()
    {
        // Subscribe to SDK events
        MoPubManager.OnSdkInitializedEvent += OnSdkInitializedEvent;

        // Subscribe to consent events
        MoPubManager.OnConsentStatusChangedEvent += OnConsentStatusChangedEvent;
        // These are static MoPubManager events, so every += here is matched by a -= in OnDisable;
        // without that, a disabled or destroyed manager would keep receiving callbacks and
        // re-enabling would subscribe twice.
        MoPubManager.OnConsentDialogLoadedEvent += OnConsentDialogLoadedEvent;
        MoPubManager.OnConsentDialogFailedEvent += OnConsentDialogFailedEvent;
        MoPubManager.OnConsentDialogShownEvent += OnConsentDialogShownEvent;

        // Subscribe to banner events
        MoPubManager.OnAdLoadedEvent += OnAdLoadedEvent;
        MoPubManager.OnAdFailedEvent += OnAdFailedEvent;
        MoPubManager.OnAdClickedEvent += OnAdClickedEvent;
        MoPubManager.OnAdExpandedEvent += OnAdExpandedEvent;
        MoPubManager.OnAdCollapsedEvent += OnAdCollapsedEvent;

        // Subscribe to interstitial events
        MoPubManager.OnInterstitialLoadedEvent += OnInterstitialLoadedEvent;
        MoPubManager.OnInterstitialFailedEvent += OnInterstitialFailedEvent;
        MoPubManager.OnInterstitialShownEvent += OnInterstitialShownEvent;
        MoPubManager.OnInterstitialClickedEvent += OnInterstitialClickedEvent;
        MoPubManager.OnInterstitialDismissedEvent += OnInterstitialDismissedEvent;
        MoPubManager.OnInterstitialExpiredEvent += OnInterstitialExpiredEvent;

        // Subscribe to rewarded video events
        MoPubManager.OnRewardedVideoLoadedEvent += OnRewardedVideoLoadedEvent;
        MoPubManager.OnRewardedVideoFailedEvent += OnRewardedVideoFailedEvent;
        MoPubManager.OnRewardedVideoExpiredEvent += OnRewardedVideoExpiredEvent;
        MoPubManager.OnRewardedVideoShownEvent += OnRewardedVideoShownEvent;
        MoPubManager.OnRewardedVideoClickedEvent += OnRewardedVideoClickedEvent;
        MoPubManager.OnRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlayEvent;
        MoPubManager.OnRewardedVideoReceivedRewardEvent += OnRewardedVideoReceivedRewardEvent;
        MoPubManager.OnRewardedVideoClosedEvent += OnRewardedVideoClosedEvent;
        MoPubManager.OnRewardedVideoLeavingApplicationEvent += OnRewardedVideoLeavingApplicationEvent;
    }
    // Disable subscribing to events if the object is disabled
    void OnDisable()
    {
        // Unsubscribe from SDK events
        MoPubManager.OnSdkInitializedEvent -= OnSdkInitializedEvent;

        // Unsubscribe from consent events
        MoPubManager.OnConsentStatusChangedEvent -= OnConsentStatusChangedEvent;
        MoPubManager.OnConsentDialogLoadedEvent -= OnConsentDialogLoadedEvent;
        MoPubManager.OnConsentDialogFailedEvent -= OnConsentDialogFailedEvent;
        MoPubManager.OnConsentDialogShownEvent -= OnConsentDialogShownEvent;

        // Unsubscribe from banner events
        MoPubManager.OnAdLoadedEvent -= OnAdLoadedEvent;
        MoPubManager.OnAdFailedEvent -= OnAdFailedEvent;
        MoPubManager.OnAdClickedEvent -= OnAdClickedEvent;
        MoPubManager.OnAdExpandedEvent -= OnAdExpandedEvent;
        MoPubManager.OnAdCollapsedEvent -= OnAdCollapsedEvent;

        // Unsubscribe from interstitial events
        MoPubManager.OnInterstitialLoadedEvent -= OnInterstitialLoadedEvent;
        MoPubManager.OnInterstitialFailedEvent -= OnInterstitialFailedEvent;
        MoPubManager.OnInterstitialShownEvent -= OnInterstitialShownEvent;
        MoPubManager.OnInterstitialClickedEvent -= OnInterstitialClickedEvent;
        MoPubManager.OnInterstitialDismissedEvent -= OnInterstitialDismissedEvent;
        MoPubManager.OnInterstitialExpiredEvent -= OnInterstitialExpiredEvent;

        // Unsubscribe from rewarded video events
        MoPubManager.OnRewardedVideoLoadedEvent -= OnRewardedVideoLoadedEvent;
        MoPubManager.OnRewardedVideoFailedEvent -= OnRewardedVideoFailedEvent;
        MoPubManager.OnRewardedVideoExpiredEvent -= OnRewardedVideoExpiredEvent;
        MoPubManager.OnRewardedVideoShownEvent -= OnRewardedVideoShownEvent;
        MoPubManager.OnRewardedVideoClickedEvent -= OnRewardedVideoClickedEvent;
        MoPubManager.OnRewardedVideoFailedToPlayEvent -= OnRewardedVideoFailedToPlayEvent;
        MoPubManager.OnRewardedVideoReceivedRewardEvent -= OnRewardedVideoReceivedRewardEvent;
        MoPubManager.OnRewardedVideoClosedEvent -= OnRewardedVideoClosedEvent;
        MoPubManager.OnRewardedVideoLeavingApplicationEvent -= OnRewardedVideoLeavingApplicationEvent;
    }

    // Use this for initialization
    void Start () {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY"); 
		AppsFlyer.setAppID("YOUR_APP_ID"); 
		AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY","AppsFlyerTrackerCallbacks");
    }
    /// <summary>
    /// Banners are not created here; creation waits for RequestBanner once config and login age
    /// allow it.
    /// </summary>
    public void InitAds()
    {
       
        // Load ad plugins
        MoPubAndroid.LoadBannerPluginsForAdUnits(_bannerAdUnits);
        MoPubAndroid.LoadInterstitialPluginsForAdUnits(_interstitialAdUnits);
        // Unforced, so it is skipped if a request is already in flight or an ad is already loaded.
        LoadInterstitialAd(false);
        LoadRewardVideo();
       
    }
    private void Update()
    {
        if(!string.IsNullOrEmpty(SaveManager.Instance.loginTime))
        {
            // A loginTime that DateTime.Parse cannot read throws here every frame. Example: a
            // login two hours ago gives LoginSec = 7200.
            DateTime oldtime = DateTime.Parse(SaveManager.Instance.loginTime);
            TimeSpan ts = DateTime.Now.Subtract(oldtime);
            LoginSec = ts.TotalSeconds;
        }
        // Example: bannerAd "2,3" caches BannerAllSec = 86400 + 10800 = 97200; once LoginSec
        // reaches it, RequestBanner is retried each frame until it gets past its checks and sets
        // IsShowBanner.
        if (!IsShowBanner && BannerAllSec != 0 && LoginSec >= BannerAllSec)
        {
            RequestBanner();
        }
        // Configuration is applied in this block only while the cooldown length is zero;
        // afterwards Update just runs the countdown.
        if (InterstitialAd_CDTimeMax == 0)
        {
            // Server config did not arrive in time, so the defaults or GameManager overrides
            // already in UseAdConf are used.
            if (AdServer.TimeOut)
            {
                // Throws if screenAd has fewer than four fields or a non-numeric third field.
                InterstitialAd_CDTimeMax = int.Parse(UseAdConf.screenAd.Split(',')[2]);
                // Example: "1,0,60,1" gives Max 60 and CDTime 60, so the first interstitial waits
                // a minute; "1,0,60,0" allows it at once.
                if (UseAdConf.screenAd.Split(',')[3].Equals("0"))
                {
                    InterstitialAd_CDTime = 0;
                }
                else
                {
                   
                    InterstitialAd_CDTime = InterstitialAd_CDTimeMax;
                }
                // Called after the cooldown length is set, because IsAllowShowBanner refuses while
                // that length is zero.
                RequestBanner();
            }
            else if(AdServer.adConfigGetAlready)
            {
                // Replaces the defaults and GameManager overrides wholesale with the server
                // object.
                UseAdConf = AdServer.adConf;
                InterstitialAd_CDTimeMax = int.Parse(UseAdConf.screenAd.Split(',')[2]);
                if (UseAdConf.screenAd.Split(',')[3].Equals("0"))
                {
                    InterstitialAd_CDTime = 0;
                }
                else
                {
                    InterstitialAd_CDTime = InterstitialAd_CDTimeMax;
                }
                // Optional game tuning fields; only non-null strings are parsed into GameConfig.
                if (UseAdConf.arenaActiveLevel != null)
                {
                    GameConfig.arenaActiveLevel = int.Parse(UseAdConf.arenaActiveLevel);
                }

                if (UseAdConf.arenaTime != null)
                {
                    GameConfig.arenaTime = int.Parse(UseAdConf.arenaTime);
                }

                if (UseAdConf.aiRevive != null)
                {
                    GameConfig.aiRevive = float.Parse(UseAdConf.aiRevive);
                }
                RequestBanner();
            }
        }else if(InterstitialAd_CDTime > 0)
        {
            InterstitialAd_CDTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Once true it stays true, which stops Update's threshold retry.
    /// </summary>
    private bool IsShowBanner = false;
    /// <summary>
    /// Also caches the computed threshold in BannerAllSec for Update. Example: bannerAd "1,12"
    /// gives 43200 seconds; LoginSec 50000 returns true.
    /// </summary>
    public bool IsAllowShowBanner()
    {
        if(InterstitialAd_CDTimeMax == 0)
        {
            return false;
        }
        var fields = UseAdConf.bannerAd.Split(',');
        var allowSec = 0f;
        // Day 1 means no day offset, so "1,x" counts only hours.
        allowSec += (float.Parse(fields[0]) - 1) * 24 * 60 * 60;
        allowSec += float.Parse(fields[1]) * 60 * 60;
        BannerAllSec = allowSec;
        Debug.Log("IsAllowShowBanner**************");
        Debug.Log("LoginSec" + LoginSec);
        Debug.Log("AllSec" + allowSec);
        if (LoginSec >= allowSec) 
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Three gates in order: config applied, login age past the screenAd threshold, and cooldown
    /// expired. Example: screenAd "2,0,30,0" needs 86400 seconds since login and CDTime at or below
    /// zero.
    /// </summary>
    public bool IsAllowShowInterstitial()
    {
        if (InterstitialAd_CDTimeMax == 0)
        {
            return false;
        }
        var fields = UseAdConf.screenAd.Split(',');
        var allowSec = 0f;
        allowSec += (float.Parse(fields[0]) - 1) * 24 * 60 * 60;
        allowSec += float.Parse(fields[1]) * 60 * 60;
        Debug.Log("IsAllowShowInterstitial**************");
        Debug.Log("LoginSec" + LoginSec);
        Debug.Log("AllSec" + allowSec);
        // Passing the threshold falls through to the cooldown check.
        if (LoginSec >= allowSec)
        {
            
        }
        else
        {
            return false;
        }

        if (InterstitialAd_CDTime > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rewarded videos are gated only by availability in ShowRewardVideo.
    /// </summary>
    public bool IsAllowShowRewardVideo()
    {
        return true;
    }

    /// <summary>
    /// Skips when ads were bought off or the login-age threshold is unmet.
    /// </summary>
    public void RequestBanner()
    {
        if(PurchaseManager.isNoAds)
        {
            return;
        }
        Debug.Log("requesting banner with AdUnit: " + _bannerAdUnits[0]);

        if(!IsAllowShowBanner())
        {
            Debug.Log("未满足显示Banner配置");
            return;
        }

        // Set before the SDK call, so a later banner load failure does not clear it.
        IsShowBanner = true;

        AppsFlyer.trackRichEvent("RequestBanner", new Dictionary<string, string>());
        // Request regular banner ad texture
        MoPubAndroid.CreateBanner(_bannerAdUnits[0], MoPubBase.AdPosition.BottomCenter);
    }

    /// <summary>
    /// Applies the same gates as RequestBanner but only shows or hides a banner created there.
    /// </summary>
    public void SwitchBanner(bool on)
    {
        if (PurchaseManager.isNoAds)
        {
            return;
        }

        if (!IsAllowShowBanner())
        {
            Debug.Log("未满足显示Banner配置");
            return;
        }
        // Show or hide plugin banner
        MoPubAndroid.ShowBanner(_bannerAdUnits[0], on);
    }

    /// <summary>
    /// force bypasses only the in-flight check; the no-ads and already-loaded checks still apply.
    /// </summary>
    public void LoadInterstitialAd(bool force = false)
    {
        if (PurchaseManager.isNoAds)
        {
            Debug.Log("interstitial isNoAds return");
            return;
        }
        if (interstitialIsLoading && force == false)
        {
            Debug.Log("interstitialIsLoading return");
            return;
        }

        if (interstitialIsLoaded)
        {
            Debug.Log("interstitialIsLoaded return");
            return;
        }
        Debug.Log("requesting interstitial with AdUnit: " + _interstitialAdUnits[0]);
        interstitialIsLoading = true;
        interstitialIsLoaded = false;
        AppsFlyer.trackRichEvent("LoadInterstitialAd", new Dictionary<string, string>());
        // Start time for the load duration reported in OnInterstitialLoadedEvent.
        interstitialLoadBeginTime = System.DateTime.Now;
        MoPubAndroid.RequestInterstitialAd(_interstitialAdUnits[0], string.Empty, string.Empty);
    }
    
    /// <summary>
    /// Returns true only when an ad is actually shown.
    /// </summary>
    public bool ShowInterstitialAd()
    {
        if (PurchaseManager.isNoAds)
        {
            return false;
        }

        if (!IsAllowShowInterstitial())
        {
            Debug.Log("未满足显示插屏配置");
            AppsFlyer.trackRichEvent("InterstitialAdCD", new Dictionary<string, string>());
            return false;
        }
        if (interstitialIsLoaded)
        {
            StatServer.Instance.AdInsertShow();
            MoPubAndroid.ShowInterstitialAd(_interstitialAdUnits[0]);
            AppsFlyer.trackRichEvent("ShowInterstitial", new Dictionary<string, string>());
            // Restarts the cooldown at show time; with Max 45 the next interstitial is refused for
            // 45 seconds.
            InterstitialAd_CDTime = InterstitialAd_CDTimeMax;
            // The next request comes from the dismissed callback.
            interstitialIsLoaded = false;
            return true;
        }
        else
        {
            AppsFlyer.trackRichEvent("ShowInterstitialButNone", new Dictionary<string, string>());
            // Forced, so a request still marked as loading is issued again.
            LoadInterstitialAd(true);
            return false;
        }
    }

    /// <summary>
    /// Request new rewarded video.
    /// </summary>
    public void LoadRewardVideo()
    {
        Debug.Log("requesting rewarded video with AdUnit: " + _rewardedVideoAdUnits[0]);
        AppsFlyer.trackRichEvent("LoadRewardVideo", new Dictionary<string, string>());
        MoPubAndroid.RequestRewardedVideo(_rewardedVideoAdUnits[0], null,null,null, 99999,99999,null);
    }
    /// <summary>
    /// Does nothing when no video is ready; the outcome reaches callers only through
    /// GetRewardResult.
    /// </summary>
    public void ShowRewardVideo()
    {
        Debug.Log("显示激励视频：" + MoPubAndroid.HasRewardedVideo(_rewardedVideoAdUnits[0]));

        if(!IsAllowShowRewardVideo())
        {
            Debug.Log("未满足显示激励视频配置");
            return;
        }

        if (MoPubAndroid.HasRewardedVideo(_rewardedVideoAdUnits[0]))
        {
            // Cleared so a result from an earlier video is not reported for this one.
            getRewardResult = 0;
            MoPubAndroid.ShowRewardedVideo(_rewardedVideoAdUnits[0], null);
        }
    }
    public bool IsRewardVideoLoaded()
    {
        return MoPubAndroid.HasRewardedVideo(_rewardedVideoAdUnits[0]);
    }

    /// <summary>
    /// Example: ShowRewardVideo sets 0, the reward callback sets 1 and closing keeps 1; closing
    /// without a reward turns 0 into 2.
    /// </summary>
    public int GetRewardResult()
    {
        return getRewardResult;
    }



    #region MoPub Events Methods

    // SDK Events
    void OnSdkInitializedEvent(string adUnitId)
    {
        Debug.Log("OnSdkInitializedEvent: " + adUnitId);
        InitAds();
    }

    // Consent Events
    void OnConsentStatusChangedEvent(MoPubBase.Consent.Status oldStatus, MoPubBase.Consent.Status newStatus, bool canCollectPersonalInfo)
    {
        Debug.Log("OnConsetStatusChangedEvent: old=" + oldStatus + " new=" + newStatus + " personalInfoOk=" + canCollectPersonalInfo);
    }
    void OnConsentDialogLoadedEvent()
    {
        Debug.Log("OnConsentDialogLoadedEvent: dialog loaded");
    }
    void OnConsentDialogFailedEvent(string err)
    {
        Debug.Log("OnConsentDialogFailedEvent: " + err);
    }
    void OnConsentDialogShownEvent()
    {
        Debug.Log("OnConsentDialogShownEvent: dialog shown");
    }

    // Banner Events
    void OnAdLoadedEvent(string adUnitId, float height)
    {
        AppsFlyer.trackRichEvent("BannerLoaded", new Dictionary<string, string>());
        Debug.Log("OnAdLoadedEvent: " + adUnitId + " height: " + height);
    }
    void OnAdFailedEvent(string adUnitId, string error)
    {
        Debug.Log("OnAdFailedEvent: " + adUnitId + " error: " + error);
    }
    void OnAdClickedEvent(string adUnitId)
    {
        AppsFlyer.trackRichEvent("Bannerclick", new Dictionary<string, string>());
        Debug.Log("OnAdClickedEvent: " + adUnitId);
    }
    void OnAdExpandedEvent(string adUnitId)
    {
        // Expansion is recorded under the banner impression event name.
        AppsFlyer.trackRichEvent("BannerImpression", new Dictionary<string, string>());
        Debug.Log("OnAdExpandedEvent: " + adUnitId);
    }
    void OnAdCollapsedEvent(string adUnitId)
    {
        Debug.Log("OnAdCollapsedEvent: " + adUnitId);
    }

    // Interstitial Events
    void OnInterstitialLoadedEvent(string adUnitId)
    {
        Debug.Log("OnInterstitialLoadedEvent: " + adUnitId);
        var now = System.DateTime.Now;
        TimeSpan ts1 = new TimeSpan(now.Ticks);
        TimeSpan ts2 = new TimeSpan(interstitialLoadBeginTime.Ticks);
        // Duration makes the span non-negative; a 3.6-second load is reported as "4".
        TimeSpan tsSub = ts1.Subtract(ts2).Duration();
        var event_values = new Dictionary<string, string> { { "duration", Mathf.Round((float)tsSub.TotalSeconds) + "" } };
        AppsFlyer.trackRichEvent("InterstitialLoaded", event_values);
        // The pair marks the ad as ready for ShowInterstitialAd.
        interstitialIsLoading = false;
        interstitialIsLoaded = true;
	}
    void OnInterstitialFailedEvent(string adUnitId, string error)
    {
        Debug.Log("OnInterstitialFailedEvent: " + adUnitId + " error: " + error);
        // No retry is issued here; the next request comes from ShowInterstitialAd or the dismissed
        // and expired callbacks.
        interstitialIsLoading = false;
        interstitialIsLoaded = false;
        AppsFlyer.trackRichEvent("InterstitialLoadFailed", new Dictionary<string, string>());
    }
    void OnInterstitialShownEvent(string adUnitId)
    {
        // Clears loading so a later unforced request is not blocked.
        interstitialIsLoading = false;
        AppsFlyer.trackRichEvent("InterstitialImpression", new Dictionary<string, string>());
        StatServer.Instance.AdInsertShowSucc();
        Debug.Log("OnInterstitialShownEvent: " + adUnitId);
    }
    void OnInterstitialClickedEvent(string adUnitId)
    {
        AppsFlyer.trackRichEvent("InterstitialClicked", new Dictionary<string, string>());
        Debug.Log("OnInterstitialClickedEvent: " + adUnitId);
    }
    void OnInterstitialDismissedEvent(string adUnitId)
    {
        Debug.Log("OnInterstitialDismissedEvent: " + adUnitId);
        // Preloads the next interstitial, unforced.
        LoadInterstitialAd(false);
    }
    void OnInterstitialExpiredEvent(string adUnitId)
    {
        Debug.Log("OnInterstitialExpiredEvent: " + adUnitId);
        // Must be cleared first, otherwise LoadInterstitialAd returns early on its loaded check.
        interstitialIsLoaded = false;
        LoadInterstitialAd(false);
    }

    // Rewarded Video Events
    void OnRewardedVideoLoadedEvent(string adUnitId)
    {
        // A fresh load resets the result to pending.
        getRewardResult = 0;
        AppsFlyer.trackRichEvent("RewardVideoLoaded", new Dictionary<string, string>());
        Debug.Log("OnRewardedVideoLoadedEvent: " + adUnitId);
    }
    void OnRewardedVideoFailedEvent(string adUnitId, string error)
    {
        Debug.Log("OnRewardedVideoFailedEvent: " + adUnitId + " error: " + error);
    }
    void OnRewardedVideoExpiredEvent(string adUnitId)
    {
        Debug.Log("OnRewardedVideoExpiredEvent: " + adUnitId);
    }
    void OnRewardedVideoShownEvent(string adUnitId)
    {
        AppsFlyer.trackRichEvent("RewardVideoImpression", new Dictionary<string, string>());
        Debug.Log("OnRewardedVideoShownEvent: " + adUnitId);
    }
    void OnRewardedVideoClickedEvent(string adUnitId)
    {
        AppsFlyer.trackRichEvent("RewardVideoClicked", new Dictionary<string, string>());
        Debug.Log("OnRewardedVideoClickedEvent: " + adUnitId);
    }
    void OnRewardedVideoFailedToPlayEvent(string adUnitId, string error)
    {
        Debug.Log("OnRewardedVideoFailedToPlayEvent: " + adUnitId + " error: " + error);
        // The result stays 0 here, because no close event follows in this path.
        LoadRewardVideo();
    }
    void OnRewardedVideoReceivedRewardEvent(string adUnitId, string label, float amount)
    {
        // The close callback only changes a 0, so this success survives the close.
        getRewardResult = 1;
        Debug.Log("OnRewardedVideoReceivedRewardEvent for ad unit id " + adUnitId + " currency:" + label + " amount:" + amount);
    }
    void OnRewardedVideoClosedEvent(string adUnitId)
    {
        if (getRewardResult == 0)
        {
            getRewardResult = 2;
        }
        // Requests the next video after each close.
        LoadRewardVideo();
        Debug.Log("OnRewardedVideoClosedEvent: " + adUnitId);
    }
    void OnRewardedVideoLeavingApplicationEvent(string adUnitId)
    {
        Debug.Log("OnRewardedVideoLeavingApplicationEvent: " + adUnitId);
    }

    #endregion
}
