namespace HyperCasual.Analytics
{
    /// <summary>
    /// The events of the ad steps; each carries the ad's key.
    /// </summary>
    public static class DefaultEventKeys
    {
        public static readonly EventKey<string> ShowBannerKey = new EventKey<string>("ShowBanner", "Key");
        public static readonly EventKey<string> ClickBannerKey = new EventKey<string>("ClickBanner", "Key");
        public static readonly EventKey<string> StartInterstitialAdKey = new EventKey<string>("StartInterstitial", "Key");
        public static readonly EventKey<string> ClickInterstitialAdKey = new EventKey<string>("ClickInterstitial", "Key");
        public static readonly EventKey<string> EndInterstitialAdKey = new EventKey<string>("EndInterstitial", "Key");
        public static readonly EventKey<string> StartRewardAdKey = new EventKey<string>("StartReward", "Key");
        public static readonly EventKey<string> ClickRewardAdKey = new EventKey<string>("ClickReward", "Key");
        public static readonly EventKey<string, bool> EndRewardAdKey = new EventKey<string, bool>("EndReward", "Key", "Completed");
    }
}
