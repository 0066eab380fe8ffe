// Stands in for the ad SDK's Android entry points. Each request is answered through MoPubManager's
// events on a later frame, as the SDK does.
public class MoPubAndroid : MoPubBase
{
    public static void InitializeSdk(SdkConfiguration sdkConfiguration)
    {
    }

    public static void EnableLocationSupport(bool shouldUseLocation)
    {
    }

    public static void LoadBannerPluginsForAdUnits(string[] adUnitIds)
    {
    }

    public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds)
    {
    }

    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
    {
    }

    public static void CreateBanner(string adUnitId, AdPosition position)
    {
        MoPubManager.LoadBanner(adUnitId);
    }

    /// <summary>
    /// The ad unit argument is ignored here, so this stub shows or hides every banner at once. The
    /// SDK acts only on the given ad unit.
    /// </summary>
    public static void ShowBanner(string adUnitId, bool shouldShow)
    {
        MoPubManager.ShowBanner(shouldShow);
    }

    public static void DestroyBanner(string adUnitId)
    {
    }

    public static void RequestInterstitialAd(string adUnitId)
    {
        MoPubManager.LoadInterstitial(adUnitId);
    }

    public static void ShowInterstitialAd(string adUnitId)
    {
        MoPubManager.PlayInterstitial(adUnitId);
    }

    public static void RequestRewardedVideo(string adUnitId)
    {
        MoPubManager.LoadRewardedVideo(adUnitId);
    }

    public static void ShowRewardedVideo(string adUnitId)
    {
        MoPubManager.PlayRewardedVideo(adUnitId);
    }
}
