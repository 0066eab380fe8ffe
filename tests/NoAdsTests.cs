/*
 * Drives the game through Host scripts to check the remove-ads product. An unpaid purchase or
 * restore leaves the dialog and the ads unchanged. A product marked owned through the Billing
 * type's MarkOwnedForTest hook turns the dialog into a thank-you, drops banners and interstitials,
 * keeps rewarded videos, and reaches PurchaseComplete through a restore.
 */
using HyperCasual.Store.Purchase;
using Xunit;

public class NoAdsTests
{
    const string Id = PurchaseManager.RemoveAdsProductId;

    [Fact]
    public void AnUnpaidPurchaseChangesNothingAndARestoreRestoresNothing()
    {
        using var host = new Host();
        var output = host.Run("frames 20\ncall NoAdsDialog.Show\nshow\ncall PurchaseButton.Purchase\nframes 5\nshow\n"
            + "call PurchaseButton.Restore\nframes 5\ncall NoAdsDialog.Hide\nshow\n");
        var shows = AdTests.Shows(output);
        foreach (var label in new[] { "[NoAdsDialog]", "Remove Ads", "Non-Rewarded Ads Removed", "Restore Purchase" })
        {
            Assert.Contains(label, shows[0]);
        }
        Assert.DoesNotContain("Thank you!", shows[0]);
        // Snapshots are indexed by the order of the show commands, so a failed purchase must leave
        // the first and second snapshots identical.
        Assert.Equal(shows[0], shows[1]);
        Assert.Contains("Purchase failed: " + Id, output);
        Assert.DoesNotContain("PurchaseComplete", output);
        Assert.DoesNotContain("[ad] banner hidden", output);
        Assert.DoesNotContain("[NoAdsDialog]", shows[2]);
    }

    [Fact]
    public void OwnedRemoveAdsThanksAndRemovesBannerAndInterstitialsButKeepsRewardedVideos()
    {
        using var host = AdTests.AtLevel3();
        // A fail, a retry and another fail give two starts of level 3, so each point where an ad
        // could appear is passed without a banner or interstitial. The final skip still saves
        // level 3 as cleared.
        var output = host.Run("call NoAdsDialog.Show\nshow\ncall NoAdsDialog.Hide\n" + AdTests.Start + AdTests.Fail + AdTests.Retry
            + AdTests.Fail + "call Game.SkipLevel\nframes 5\n", "", t => t("Billing").GetMethod("MarkOwnedForTest").Invoke(null, new object[] { Id }));
        Assert.Contains("Thank you!", AdTests.Shows(output)[0]);
        Assert.DoesNotContain("[ad] banner", output);
        Assert.DoesNotContain("[ad] interstitial", output);
        Assert.Equal(2, AdTests.Count(output, "event StartStage Level=3"));
        Assert.Contains("[ad] rewarded video shown", output);
        Assert.Equal("3", host.Saved("MaxClearStageID"));
    }

    [Fact]
    public void RestoringAnOwnedRemoveAdsReachesOnPurchaseComplete()
    {
        using var host = new Host();
        var output = host.Run("frames 20\ncall NoAdsDialog.Show\ncall PurchaseButton.Restore\nframes 5\nshow\n", "",
            t => t("Billing").GetMethod("MarkOwnedForTest").Invoke(null, new object[] { Id }));
        AdTests.InOrder(output, "> call PurchaseButton.Restore", "Restored 1 purchases", "event PurchaseComplete");
        Assert.Contains("Thank you!", AdTests.Shows(output)[0]);
    }
}
