/*
 * Checks the game's ad behaviour end to end. Each test seeds a prefs file through Host, runs a
 * scripted command string in a fresh launch, and then reads the printed output and the saved
 * prefs. Hooks passed as Host.Run's last argument look up types by name inside that launch and
 * rewire them before the entry point runs: they bring the network back, expire ads, set remote
 * config or close a rewarded video early. InOrder, Count and Shows cut the output into the pieces
 * the assertions read. The last test instead calls AdManager in the test's own process and swaps
 * prefs files between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using HyperCasual.Ads;
using HyperCasual.Conditions;
using HyperCasual.Store.Purchase;
using UnityEngine;
using Xunit;

public class AdTests
{
    // Level 3 (the first with an interstitial on retry): launch, fail, retry, fail, retry.
    internal const string Start = "frames 20\ncall Game.GamePreparation\ncall Game.GameStart\nframes 2\n";
    internal const string Fail = "collide Obstacle\nframes 5\n";
    internal const string Retry = "call Game.RetryWithInterstitial30Per\nframes 10\n";
    /// <summary>
    /// One launch with two fail-and-retry rounds, so splitting its output on the retry call gives
    /// three pieces: before, after the first retry and after the second.
    /// </summary>
    const string TwoRetries = Start + Fail + Retry + Fail + Retry;

    /// <summary>
    /// Two cleared stages make the launch play level 3, the level the StartStage assertions name.
    /// IsTutorialShown=1 keeps the tutorial board, which LevelTests shows on a fresh prefs file,
    /// out of the way.
    /// </summary>
    internal static Host AtLevel3() => new Host("MaxClearStageID=2", "IsTutorialShown=1");

    /// <summary>Each part is printed, after the one before.</summary>
    internal static void InOrder(string text, params string[] parts)
    {
        // Each search starts where the previous part was found, so the parts must appear in the
        // given order. For the text "a b c", the parts "a" then "c" pass, while "c" then "a" fail.
        var at = 0;
        foreach (var part in parts)
        {
            at = text.IndexOf(part, at, StringComparison.Ordinal);
            Assert.True(at >= 0, part + " is missing or out of order");
        }
    }

    /// <summary>
    /// Split gives one more piece than there are matches. For example, "x1x2x" split on "x" gives
    /// four pieces, so the count is 3.
    /// </summary>
    internal static int Count(string text, string part) => text.Split(part).Length - 1;

    /// <summary>What each `show` printed, in order.</summary>
    internal static string[] Shows(string output) => output.Split("> show\n").Skip(1)
        .Select(s => s.IndexOf("\n> ", StringComparison.Ordinal) is var end && end >= 0 ? s.Substring(0, end) : s).ToArray();

    [Fact]
    public void BannerShowsAtStart()
    {
        using var host = new Host();
        var output = host.Run("frames 5\n");
        Assert.Contains("[ad] banner shown", output);
        Assert.Contains("event ShowBanner Key=default_banner", output);
    }

    [Fact]
    public void RetryFromLevel3ShowsAnInterstitialThenNoneWithin30Seconds()
    {
        using var host = AtLevel3();
        var retries = host.Run(TwoRetries).Split("> call Game.RetryWithInterstitial30Per");
        InOrder(retries[1], "[ad] interstitial shown", "event EndInterstitial Key=default_interstitial", "event StartStage Level=3");
        Assert.DoesNotContain("[ad] interstitial", retries[2]);
        Assert.Contains("event StartStage Level=3", retries[2]);
    }

    [Fact]
    public void SkipLevelIsOfferedFromTheSecondFailureAndGoesHomeAtTheNextLevel()
    {
        using var host = AtLevel3();
        // shows[0] is printed after the first fail, shows[1] after the second fail and shows[2]
        // after the skip.
        var output = host.Run(Start + Fail + "show\n" + Retry + Fail + "show\ncall Game.SkipLevel\nframes 5\nshow\n");
        var shows = Shows(output);
        Assert.DoesNotContain("Skip Level", shows[0]);
        Assert.Contains("Skip Level", shows[1]);
        Assert.Contains("event EndReward Key=default_reward Completed=True", output);
        Assert.Contains("[TitleCanvas]", shows[2]);
        Assert.Contains("Level 4", shows[2]);
        // The skip counts level 3 as cleared, so MaxClearStageID goes from the seeded 2 to 3.
        Assert.Equal("3", host.Saved("MaxClearStageID"));
    }

    [Fact]
    public void OfflineShowsNoAdButTheRetryStillReloadsAndNoSkipIsOffered()
    {
        using var host = AtLevel3();
        var output = host.Run(Start + Fail + Retry + Fail + "show\n", "--offline");
        Assert.DoesNotContain("[ad]", output);
        // The two StartStage lines for level 3 are the first start and the retry, which still
        // reloads with no ad shown.
        Assert.Equal(2, Count(output, "event StartStage Level=3"));
        Assert.DoesNotContain("Skip Level", Shows(output)[0]);
    }

    [Fact]
    public void AdsThatFailedToLoadAreRequestedAgainOnceOnline()
    {
        using var host = AtLevel3();
        // The network comes back once the first interstitial has failed to load.
        var output = host.Run(Start + Fail + Retry + Fail + "show\n", "--offline", t =>
        {
            var reachability = t("UnityEngine.Application").GetProperty("internetReachability");
            t("MoPubManager").GetEvent("OnInterstitialFailedEvent").AddEventHandler(null, new Action<string, string>((id, error) =>
                reachability.SetValue(null, Enum.Parse(reachability.PropertyType, "ReachableViaLocalAreaNetwork"))));
        });
        Assert.Equal(1, Count(output, "[ad] interstitial shown"));
        Assert.Contains("Skip Level", Shows(output)[0]);
    }

    [Fact]
    public void AdsThatExpiredBeforeBeingShownAreRequestedAgain()
    {
        using var host = AtLevel3();
        // Both preloaded ads expire when the first banner loads, just after they loaded.
        var output = host.Run(Start + Fail + Retry + Fail + "show\n", "", t =>
        {
            var manager = t("MoPubManager");
            var expired = false;
            // The flag lets only the first OnAdLoadedEvent raise the expiries; later banner loads
            // pass through unchanged.
            manager.GetEvent("OnAdLoadedEvent").AddEventHandler(null, new Action<string, float>((id, height) =>
            {
                if (expired)
                {
                    return;
                }
                expired = true;
                foreach (var name in new[] { "OnInterstitialExpiredEvent", "OnRewardedVideoExpiredEvent" })
                {
                    ((Delegate)manager.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).DynamicInvoke(id);
                }
            }));
        });
        Assert.Equal(1, Count(output, "[ad] interstitial shown"));
        Assert.Contains("Skip Level", Shows(output)[0]);
    }

    [Theory]
    [InlineData("interstitial_interval_of_plays", "1", true)]
    [InlineData("interstitial_interval_of_plays", "2", false)]
    [InlineData("interstitial_interval_of_seconds", "0", true)]
    public void RemoteConfigSetsTheInterstitialIntervalByPlaysOrSeconds(string key, string value, bool showsAgain)
    {
        using var host = AtLevel3();
        // Sets one remote config value before launch. Across two retries, an interval of one play
        // or of zero seconds lets both retries show an interstitial, while an interval of two
        // plays shows only the first.
        var output = host.Run(TwoRetries, "", t => t("RemoteConfigService").GetMethod("SetValueForTest").Invoke(null, new object[] { key, value }));
        Assert.Equal(showsAgain ? 2 : 1, Count(output, "[ad] interstitial shown"));
    }

    [Fact]
    public void AnEarlyClosedRewardedVideoPaysNothingAndAnotherIsRequested()
    {
        using var host = AtLevel3();
        // Set before launch, so the skip's rewarded video ends incomplete. The two later
        // fail-and-retry rounds lead to shows[1], where Skip Level must be offered again.
        var output = host.Run(Start + Fail + Retry + Fail + "call Game.SkipLevel\nframes 10\nshow\n" + Retry + Fail + Retry + Fail + "show\n",
            "", t => t("MoPubManager").GetField("ClosesRewardedVideoEarly").SetValue(null, true));
        var shows = Shows(output);
        Assert.Contains("event EndReward Key=default_reward Completed=False", output);
        Assert.DoesNotContain("event SkipLevel", output);
        Assert.DoesNotContain("[TitleCanvas]", shows[0]);
        // Stays at the seeded 2, since the early-closed video paid no reward.
        Assert.Equal("2", host.Saved("MaxClearStageID"));
        Assert.Contains("Skip Level", shows[1]);
    }

    [Fact]
    public void ShowMethodsCheckConsentThenRemoveAdsProductThenConditionThenInit()
    {
        // Runs in the test's own process, not through Host, so AdManager keeps its state across
        // every call below. Each error callback appends to the one list checked at the end, so
        // each call must report exactly one error.
        var ads = AdManager.Instance;
        var errors = new List<AdManager.Error>();
        var keys = new[] { "default_banner", "default_interstitial", "default_reward" };
        var show = new Action[]
        {
            () => ads.ShowBanner(null, errors.Add),
            () => ads.ShowInterstitial(null, errors.Add),
            () => ads.ShowRewardBasedVideo(null, errors.Add),
        };
        var prefs = new List<string>();
        void Undecided()
        {
            prefs.Add(Path.GetTempFileName());
            EngineHost.UsePrefsFile(prefs.Last());
        }
        void Condition(bool met)
        {
            foreach (var key in keys)
            {
                ads.SetConditionToShow(key, new Condition(() => met));
            }
        }
        var expected = new List<AdManager.Error>();
        // For each ad kind, a new empty prefs file leaves consent undecided, so the first call
        // reports NotDecidedConsent. The second call, with the condition false, reports
        // SkippedByConditionToShow, and the third, with the condition true, reports NotInitedYet.
        for (int i = 0; i < 3; i++)
        {
            Undecided();
            Condition(false);
            show[i](); // undecided: the consent flow runs and decides
            show[i]();
            Condition(true);
            show[i](); // Init ran, InitAdUnits not
            expected.AddRange(new[] { AdManager.Error.NotDecidedConsent, AdManager.Error.SkippedByConditionToShow, AdManager.Error.NotInitedYet });
        }
        // In-process only; the game's own launches through Host get a fresh Billing.
        Billing.MarkOwnedForTest(PurchaseManager.RemoveAdsProductId);
        Undecided();
        Condition(false);
        // On another undecided prefs file, the banner first reports NotDecidedConsent. After that,
        // the owned remove-ads product skips the banner and the interstitial, while the rewarded
        // video still reaches its false condition.
        show[0]();
        show.ToList().ForEach(s => s());
        expected.AddRange(new[] { AdManager.Error.NotDecidedConsent, AdManager.Error.SkippedByProduct, AdManager.Error.SkippedByProduct, AdManager.Error.SkippedByConditionToShow });
        // The temp prefs files are deleted before the assertion, so a failing comparison still
        // leaves none behind.
        prefs.ForEach(File.Delete);
        Assert.Equal(expected, errors);
    }
}
