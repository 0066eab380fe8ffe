using System;
using System.Collections.Generic;
using UnityEngine;

// Stands in for the ad SDK's event hub: a component on an object that survives scene loads and
// raises the SDK's events in its Update, a frame after the request. A request loads unless the
// device is offline (then the Failed event); showing plays the ad to its end.
public class MoPubManager : MonoBehaviour
{
    // The SDK's events that this stand-in never raises (clicks, expiry) are kept for the subscribers.
#pragma warning disable CS0067
    public static event Action<string, float> OnAdLoadedEvent;
    public static event Action<string, string> OnAdFailedEvent;
    public static event Action<string> OnAdClickedEvent;
    public static event Action<string> OnAdExpandedEvent;
    public static event Action<string> OnAdCollapsedEvent;

    public static event Action<string> OnInterstitialLoadedEvent;
    public static event Action<string, string> OnInterstitialFailedEvent;
    public static event Action<string> OnInterstitialShownEvent;
    public static event Action<string> OnInterstitialClickedEvent;
    public static event Action<string> OnInterstitialDismissedEvent;
    public static event Action<string> OnInterstitialExpiredEvent;

    public static event Action<string> OnRewardedVideoLoadedEvent;
    public static event Action<string, string> OnRewardedVideoFailedEvent;
    public static event Action<string> OnRewardedVideoShownEvent;
    public static event Action<string> OnRewardedVideoClickedEvent;
    public static event Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    public static event Action<string> OnRewardedVideoClosedEvent;
    public static event Action<string> OnRewardedVideoLeavingApplicationEvent;
    public static event Action<string> OnRewardedVideoExpiredEvent;
#pragma warning restore CS0067

    /// <summary>
    /// For tests: a rewarded video is closed before it pays its reward.
    /// </summary>
    public static bool ClosesRewardedVideoEarly;

    private const string NoConnection = "NO_CONNECTION";
    private static MoPubManager instance;
    private static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

    internal static void LoadBanner(string adUnitId)
    {
        Later(() =>
        {
            // A load fails here only when the device is offline. The SDK can also fail for other
            // reasons, such as having no ad to fill.
            if (IsOffline)
            {
                OnAdFailedEvent?.Invoke(adUnitId, NoConnection);
                return;
            }
            Debug.Log("[ad] banner shown");
            // The banner height is fixed at 50 in this stub. The SDK reports the loaded banner's
            // own height.
            OnAdLoadedEvent?.Invoke(adUnitId, 50f);
        });
    }

    internal static void ShowBanner(bool shouldShow)
    {
        Debug.Log(shouldShow ? "[ad] banner shown" : "[ad] banner hidden");
    }

    internal static void LoadInterstitial(string adUnitId)
    {
        Later(() =>
        {
            if (IsOffline)
            {
                OnInterstitialFailedEvent?.Invoke(adUnitId, NoConnection);
                return;
            }
            OnInterstitialLoadedEvent?.Invoke(adUnitId);
        });
    }

    internal static void PlayInterstitial(string adUnitId)
    {
        Later(() =>
        {
            Debug.Log("[ad] interstitial shown");
            OnInterstitialShownEvent?.Invoke(adUnitId);
            // Dismissal follows immediately in this stub. The SDK raises it only when the player
            // closes the ad.
            OnInterstitialDismissedEvent?.Invoke(adUnitId);
        });
    }

    internal static void LoadRewardedVideo(string adUnitId)
    {
        Later(() =>
        {
            if (IsOffline)
            {
                OnRewardedVideoFailedEvent?.Invoke(adUnitId, NoConnection);
                return;
            }
            OnRewardedVideoLoadedEvent?.Invoke(adUnitId);
        });
    }

    internal static void PlayRewardedVideo(string adUnitId)
    {
        Later(() =>
        {
            Debug.Log(ClosesRewardedVideoEarly ? "[ad] rewarded video shown, closed early" : "[ad] rewarded video shown");
            OnRewardedVideoShownEvent?.Invoke(adUnitId);
            if (!ClosesRewardedVideoEarly)
            {
                // The reward label and amount are fixed in this stub. The SDK passes the ones set
                // for the ad unit.
                OnRewardedVideoReceivedRewardEvent?.Invoke(adUnitId, "reward", 1f);
            }
            OnRewardedVideoClosedEvent?.Invoke(adUnitId);
        });
    }

    private static bool IsOffline
    {
        get { return Application.internetReachability == NetworkReachability.NotReachable; }
    }

    private static void Later(Action action)
    {
        if (instance == null)
        {
            var go = new GameObject("MoPubManager");
            instance = go.AddComponent<MoPubManager>();
            DontDestroyOnLoad(go);
        }
        pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
    }

    private void Update()
    {
        var due = pending.FindAll(p => p.Key < Time.frameCount);
        pending.RemoveAll(p => p.Key < Time.frameCount);
        foreach (var p in due)
        {
            p.Value();
        }
    }
}
