/*
 * Checks crowns and trophies. Launches through Host seed prefs at level 2 or 3, play scripted
 * commands, and then read the shows and the saved Crown and Trophies strings. Offers to collect a
 * missed crown or trophy go through a rewarded ad, so an offline collect earns nothing. The last
 * test calls Crown, Trophies and Stages in-process on a hand-written prefs file.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CrownTrophyTests
{
    const string Level2 = "MaxClearStageID=1";
    const string Launch = LevelTests.Launch;
    const string Land = LevelTests.Land;
    /// <summary>
    /// Three hundred extra frames before landing make the clear slow enough to miss the trophy.
    /// </summary>
    const string Slow = "frames 300\n";

    [Fact]
    public void TheExcellentGoalEarnsTheCrownAndIsGoneOnceCrowned()
    {
        using var host = new Host(Level2, "IsTutorialShown=1");
        var shown = Host.LastShow(host.Run(Launch + "trigger ExcellentGoal\nframes 60\nshow\n"));
        Assert.Contains("Excellent", shown);
        Assert.Contains("(Crown: yellow)", shown);
        // Saved flags hold one character per level from level 1, so "01" means level 1 has no
        // crown and level 2 has one.
        Assert.StartsWith("01", host.Saved("Crown"));
        // A second launch on the same prefs finds the level crowned and no ExcellentGoal left to
        // trigger.
        Assert.Contains("no active ExcellentGoal", host.Run(Launch + "trigger ExcellentGoal\n"));
    }

    [Fact]
    public void AMissedCrownIsOfferedAndCollectedWithARewardedAd()
    {
        using var host = new Host(Level2, "IsTutorialShown=1");
        var output = host.Run(Launch + Land + "call Game.CollectCrown\nframes 10\nshow\n");
        // Land ends with a show, so piece [1] holds the offer before CollectCrown, and the last
        // show is the screen after collecting.
        Assert.Contains("[CollectCrownCanvas]\n  Collect crown?\n  Collect\n  Skip\n", output.Split("> show")[1]);
        Assert.DoesNotContain("Collect crown?", Host.LastShow(output));
        Assert.StartsWith("01", host.Saved("Crown"));
    }

    [Fact]
    public void SkippingTheOfferOrHavingNoAdEarnsNothing()
    {
        using var skipped = new Host(Level2, "IsTutorialShown=1");
        Assert.DoesNotContain("Collect crown?", Host.LastShow(skipped.Run(Launch + Land + "call Game.SkipCollect\nshow\n")));
        Assert.Null(skipped.Saved("Crown"));
        using var host = new Host(Level2, "IsTutorialShown=1");
        // Offline, Collect leaves the offer on screen and saves no crown.
        var offline = host.Run(Launch + Land + "call Game.CollectCrown\nframes 10\nshow\n", "--offline");
        Assert.Contains("Collect crown?", Host.LastShow(offline));
        Assert.Null(host.Saved("Crown"));
    }

    [Fact]
    public void AClearUnderTheTrophyTimeEarnsTheTrophyAndASlowOneDoesNot()
    {
        using var slow = new Host(Level2, "IsTutorialShown=1");
        Assert.Contains("(Trophy: gray)", Host.LastShow(slow.Run(Launch + Slow + Land)));
        Assert.Null(slow.Saved("Trophies"));
        using var host = new Host(Level2, "IsTutorialShown=1");
        Assert.Contains("(Trophy: green)", Host.LastShow(host.Run(Launch + Land)));
        Assert.StartsWith("01", host.Saved("Trophies"));
    }

    [Fact]
    public void OnACrownedLevelAMissedTrophyIsOfferedAndCollectedWithARewardedAd()
    {
        using var host = new Host(Level2, "IsTutorialShown=1", "Crown=01");
        var output = host.Run(Launch + Slow + Land + "call Game.CollectTrophy\nframes 10\nshow\n");
        Assert.Contains("[CollectTrophyCanvas]\n  Collect trophy?\n  Collect\n  Skip\n", output.Split("> show")[1]);
        Assert.Contains("event CollectTrophy", output);
        Assert.StartsWith("01", host.Saved("Trophies"));
    }

    [Fact]
    public void FromLevel3TheRatePromptShowsOnceInsteadOfTheOffer()
    {
        using var host = new Host("MaxClearStageID=2", "IsTutorialShown=1");
        // Both runs share one prefs file: the first clear from level 3 shows the review prompt in
        // place of the crown offer, and the second clear gets the offer.
        var first = host.Run(Launch + "move 40 -1\ncollide Goal\nframes 120\nshow\n");
        Assert.Contains("[store] review prompt shown", first);
        Assert.DoesNotContain("Collect crown?", Host.LastShow(first));
        var second = host.Run(Launch + "move 40 -1\ncollide Goal\nframes 120\nshow\n");
        Assert.DoesNotContain("review prompt", second);
        Assert.Contains("Collect crown?", Host.LastShow(second));
    }

    [Fact]
    public void CrownsAndTrophiesAreReadBackPerLevelAndExtraStagesAlwaysHaveThemUnsaved()
    {
        var prefs = Path.GetTempFileName();
        File.WriteAllLines(prefs, new[] { "Crown=101", "Trophies=01" });
        EngineHost.UsePrefsFile(prefs);
        Crown.Init();
        Trophies.Init();
        // "Crown=101" maps its characters to levels 1 to 3: levels 1 and 3 are crowned and level 2
        // is not. Level 4 lies past the string and reads as not crowned.
        Assert.Equal(new[] { true, false, true, false }, new[] { 1, 2, 3, 4 }.Select(Crown.IsCrowned));
        Assert.Equal(new[] { false, true, false }, new[] { 1, 2, 3 }.Select(Trophies.IsTrophied));
        // Extra stages, numbered past Stages.Data, read as crowned and trophied, and earning on
        // them writes nothing, so the prefs file keeps its two original lines.
        Assert.True(Crown.IsCrowned(Stages.Data.Length + 1));
        Assert.True(Trophies.IsTrophied(Stages.Data.Length + 1));
        Crown.EarnCrown(Stages.Data.Length + 1);
        Trophies.EarnTrophy(Stages.Data.Length + 1);
        Assert.Equal(new[] { "Crown=101", "Trophies=01" }, File.ReadAllLines(prefs));
    }
}
