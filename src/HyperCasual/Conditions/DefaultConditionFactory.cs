using HyperCasual.Ads;
using HyperCasual.User;

namespace HyperCasual.Conditions
{
    /// <summary>
    /// Builds the stock conditions to show ads.
    /// </summary>
    public static class DefaultConditionFactory
    {
        /// <summary>
        /// Met when that many games were played, or that many seconds passed, since the last
        /// interstitial.
        /// </summary>
        public static Condition CreateDefaultConditionToShowInterstitalAds(int plays, int seconds)
        {
            return new Condition(() =>
                UserDataManager.Instance.GetTotalGames() - AdManager.Instance.GetTotalGamesOnLastInterstitial() >= plays
                || AdManager.Instance.GetTimeSpanFromLastInterstitial().TotalSeconds >= seconds);
        }
    }
}
