// Ad stand-in for the MoPub SDK: no ads are fetched. It raises the SDK's events later on the main thread,
// never inside the call: SDK initialized, banner loaded, interstitial loaded/shown/dismissed, rewarded video
// loaded, and on show: shown, reward received, closed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MoPubInternal.ThirdParty.MiniJSON
{
    public static class Json
    {
    }
}

public class MoPubBase
{
    public enum AdPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        Centered,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    public static class Consent
    {
        public enum Status
        {
            Unknown,
            Denied,
            DoNotTrack,
            PotentialWhitelist,
            Consented
        }
    }

    public class LocalMediationSetting : Dictionary<string, object>
    {
    }
}

public class MoPubAndroid : MoPubBase
{
    static readonly HashSet<string> videos = new HashSet<string>();

    static MoPubAndroid()
    {
        Engine.Resetting += () => videos.Clear();
    }

    static void Later(float delay, Action raise)
    {
        Engine.Post(raise, delay);
    }

    public static void InitializeSdk(string anyAdUnitId)
    {
        Later(0.1f, () => MoPubManager.Raise(MoPubManager.OnSdkInitializedEvent, anyAdUnitId));
    }

    public static void LoadBannerPluginsForAdUnits(string[] bannerAdUnitIds)
    {
    }

    public static void LoadInterstitialPluginsForAdUnits(string[] interstitialAdUnitIds)
    {
    }

    public static void CreateBanner(string adUnitId, AdPosition position)
    {
        Debug.Log("MoPub stand-in: banner created at " + position);
        Later(0.5f, () =>
        {
            Action<string, float> e = MoPubManager.OnAdLoadedEvent;
            // Every banner reports a fixed height of 50 here, whatever its position or ad unit,
            // while the SDK passes the loaded banner's real height.
            if (e != null) e(adUnitId, 50f);
        });
    }

    public static void ShowBanner(string adUnitId, bool shouldShow)
    {
        Debug.Log("MoPub stand-in: banner " + (shouldShow ? "shown" : "hidden"));
    }

    public static void RequestInterstitialAd(string adUnitId, string keywords = "", string userDataKeywords = "")
    {
        Later(1f, () => MoPubManager.Raise(MoPubManager.OnInterstitialLoadedEvent, adUnitId));
    }

    public static void ShowInterstitialAd(string adUnitId)
    {
        Debug.Log("MoPub stand-in: interstitial shown");
        Later(0.1f, () => MoPubManager.Raise(MoPubManager.OnInterstitialShownEvent, adUnitId));
        Later(1f, () => MoPubManager.Raise(MoPubManager.OnInterstitialDismissedEvent, adUnitId));
    }

    public static void RequestRewardedVideo(string adUnitId, List<LocalMediationSetting> mediationSettings = null, string keywords = null,
        string userDataKeywords = null, double latitude = 99999.0, double longitude = 99999.0, string customerId = null)
    {
        Later(1f, () =>
        {
            videos.Add(adUnitId);
            MoPubManager.Raise(MoPubManager.OnRewardedVideoLoadedEvent, adUnitId);
        });
    }

    public static bool HasRewardedVideo(string adUnitId)
    {
        return videos.Contains(adUnitId);
    }

    public static void ShowRewardedVideo(string adUnitId, string customData = null)
    {
        if (!videos.Remove(adUnitId)) return;
        Debug.Log("MoPub stand-in: rewarded video shown");
        Later(0.1f, () => MoPubManager.Raise(MoPubManager.OnRewardedVideoShownEvent, adUnitId));
        Later(1f, () =>
        {
            Action<string, string, float> e = MoPubManager.OnRewardedVideoReceivedRewardEvent;
            // The reward always carries the label "reward" and amount 1 here, while the SDK passes
            // the label and amount set up for the ad unit.
            if (e != null) e(adUnitId, "reward", 1f);
        });
        Later(1.1f, () => MoPubManager.Raise(MoPubManager.OnRewardedVideoClosedEvent, adUnitId));
    }
}

/// <summary>
/// No load or show ever fails here. Only the initialized, loaded, shown, dismissed, reward and
/// closed events are raised, never the failure, expiry, click, expand or consent events the SDK can
/// send.
/// </summary>
public static class MoPubManager
{
    public static Action<string> OnSdkInitializedEvent;
    public static Action<MoPubBase.Consent.Status, MoPubBase.Consent.Status, bool> OnConsentStatusChangedEvent;
    public static Action OnConsentDialogLoadedEvent;
    public static Action<string> OnConsentDialogFailedEvent;
    public static Action OnConsentDialogShownEvent;
    public static Action<string, float> OnAdLoadedEvent;
    public static Action<string, string> OnAdFailedEvent;
    public static Action<string> OnAdClickedEvent;
    public static Action<string> OnAdExpandedEvent;
    public static Action<string> OnAdCollapsedEvent;
    public static Action<string> OnInterstitialLoadedEvent;
    public static Action<string, string> OnInterstitialFailedEvent;
    public static Action<string> OnInterstitialShownEvent;
    public static Action<string> OnInterstitialClickedEvent;
    public static Action<string> OnInterstitialDismissedEvent;
    public static Action<string> OnInterstitialExpiredEvent;
    public static Action<string> OnRewardedVideoLoadedEvent;
    public static Action<string, string> OnRewardedVideoFailedEvent;
    public static Action<string> OnRewardedVideoExpiredEvent;
    public static Action<string> OnRewardedVideoShownEvent;
    public static Action<string> OnRewardedVideoClickedEvent;
    public static Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    public static Action<string> OnRewardedVideoClosedEvent;
    public static Action<string> OnRewardedVideoLeavingApplicationEvent;

    internal static void Raise(Action<string> e, string adUnitId)
    {
        if (e != null) e(adUnitId);
    }
}
