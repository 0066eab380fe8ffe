/*
 * Checks the daily challenge. Seeded launches through Host open the dialog, browse volumes and
 * play challenge 1's stage, and then the shows and the saved Challenge keys are read. Most
 * launches pass --offline. The theory at the end reads DailyChallenge.TodayChallenge in-process on
 * a one-line prefs file.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DailyChallengeTests
{
    /// <summary>
    /// Today's local date in yyyy-MM-dd form, seeded as the last login.
    /// </summary>
    static readonly string Today = "LastLoginDate=" + DateTime.Now.ToString("yyyy-MM-dd");
    const string Start = "frames 20\ncall DailyChallenge.StartChallenge\nframes 20\nshow\ncall Game.GameStart\n";
    // Hooks the two high bars of challenge 1's stage (a SMOOTH x2 streak), with `between` run in between.
    static string TwoHooks(string between) => "move 1 3\nframes 1\npress\nframes 5\n" + between + "release\nframes 2\nmove 15 3\npress\nframes 5\nrelease\nframes 2\n";

    /// <summary>
    /// Eight login days plus today's date put the day on challenge 1, matching the theory's case of
    /// 8 giving 1. They also bring out the arrows, which the one-day host below lacks.
    /// </summary>
    static Host Seeded(params string[] more) => new Host(new[] { "MaxClearStageID=3", "TotalLoginDays=8", Today, "IsTutorialShown=1" }.Concat(more).ToArray());

    [Fact]
    public void DialogShowsTodaysVolumeConditionsWonStarsAndArrowsAfterAWeek()
    {
        using var host = Seeded("Challenge1Star=1");
        // Pieces: [1] after launch, with the new-challenge notice; [2] the open dialog; [3] after
        // Hide.
        var shows = host.Run("frames 20\nshow\ncall DailyChallenge.Show\nshow\ncall DailyChallenge.Hide\nshow\n", "--offline").Split("> show");
        Assert.Contains("(NewChallengeNotice", shows[1]);
        foreach (var text in new[] { "Daily Challenge Vol.1", "Get 3 stars!", "Goal within 6sec", "Get a secret star", "SMOOTH x2",
            "(Star1: gray)", "(Star2: yellow)", "(Star3: gray)", "(LeftArrow", "(RightArrow" })
        {
            Assert.Contains(text, shows[2]);
        }
        Assert.DoesNotContain("Vol.", shows[3]);
        using var early = new Host("MaxClearStageID=3", "TotalLoginDays=1", Today);
        var shown = Host.LastShow(early.Run("frames 20\ncall DailyChallenge.Show\nshow\n", "--offline"));
        Assert.Contains("Daily Challenge Vol.1", shown);
        Assert.DoesNotContain("Arrow", shown);
    }

    [Fact]
    public void BrowsingLeftAndRightWrapsAroundTheList()
    {
        using var host = Seeded();
        // Right from volume 1 gives 2 and one unshown Left returns to 1. Then eight shown Lefts
        // run from 7 down to 1 and wrap back to 7, and a last Right wraps forward to 1.
        var lefts = string.Concat(Enumerable.Repeat("call DailyChallenge.Left\nshow\n", 8));
        var shows = host.Run("frames 20\ncall DailyChallenge.Right\nshow\ncall DailyChallenge.Left\n" + lefts
            + "call DailyChallenge.Right\nshow\n", "--offline").Split("> show").Skip(1).ToArray();
        // Reads the single character after "Vol.", which covers volumes 1 to 7.
        var volumes = shows.Select(s => s.Substring(s.IndexOf("Vol.") + 4, 1));
        Assert.Equal("2 7 6 5 4 3 2 1 7 1", string.Join(" ", volumes));
    }

    [Fact]
    public void ClearWinsTheStarsShowsTheResultAndTheDailySkinThenHomeIsThePlayersNextLevel()
    {
        using var host = Seeded();
        // Start contains a show, so [1] is the challenge screen, [2] the result after the goal and
        // [3] home after GoToHome.
        var output = host.Run(Start + TwoHooks("trigger Star\n") + "move 30 -1\ncollide Goal\nframes 60\nshow\ncall Game.GoToHome\nframes 5\nshow\n", "--offline");
        var shows = output.Split("> show");
        Assert.Contains("  Challenge 1\n", shows[1]);
        Assert.Contains("[ChallengeResult]\n  Challenge 1\n  00.25\n  (Star1: yellow)\n  (Star2: yellow)\n  (Star3: yellow)", shows[2]);
        Assert.Contains("[UnlockDialog]\n  Unlocked!", shows[2]);
        Assert.Contains("Get 3 stars in Daily Challenge", shows[2]);
        foreach (var key in new[] { "Challenge1Second", "Challenge1Star", "Challenge1Smooth", "Challenge1Played", "ChallengeSkinUnlocked" })
        {
            Assert.Equal("1", host.Saved(key));
        }
        Assert.Contains("  Level 4\n", shows[3]);
        Assert.DoesNotContain("NewChallengeNotice", shows[3]);
    }

    [Fact]
    public void FailWinsAtMostTheSmoothStarKeepsWonOnesAndRetryPlaysItAgain()
    {
        using var host = Seeded("Challenge1Star=1");
        // Fails after the SMOOTH x2 streak without the secret star. The streak star is saved, the
        // seeded star is kept and the time star stays unsaved.
        var output = host.Run(Start + TwoHooks("") + "collide Obstacle\nframes 60\nshow\ncall ChallengeResult.Retry\nframes 20\nshow\n", "--offline");
        var shows = output.Split("> show");
        Assert.Contains("[ChallengeResult]\n  Challenge 1\n  (Star1: gray)\n  (Star2: yellow)\n  (Star3: yellow)", shows[2]);
        Assert.Null(host.Saved("Challenge1Second"));
        Assert.Equal("1", host.Saved("Challenge1Star"));
        Assert.Equal("1", host.Saved("Challenge1Smooth"));
        Assert.DoesNotContain("Unlocked!", shows[2]);
        Assert.DoesNotContain("ChallengeResult", shows[3]);
        Assert.Contains("  Challenge 1\n", shows[3]);
    }

    [Fact]
    public void StarsWonBeforeStayWonAfterASlowerClearAndTheDailySkinShowsOnlyOnce()
    {
        using var host = Seeded("Challenge1Second=1", "Challenge1Star=1", "Challenge1Smooth=1", "ChallengeSkinUnlocked=1");
        // Four hundred frames make the clear slow, yet every seeded star stays yellow and the
        // already unlocked skin is not shown again.
        var shown = Host.LastShow(host.Run(Start + "frames 400\nmove 30 -1\ncollide Goal\nframes 60\nshow\n", "--offline"));
        Assert.Contains("  (Star1: yellow)\n  (Star2: yellow)\n  (Star3: yellow)", shown);
        Assert.DoesNotContain("Unlocked!", shown);
        Assert.Equal("1", host.Saved("Challenge1Second"));
        Assert.Equal("1", host.Saved("Challenge1Smooth"));
    }

    [Theory]
    [InlineData(0, 1)]
    [InlineData(7, 7)]
    [InlineData(8, 1)]
    public void TodaysChallengeFollowsTheLoginDaysAndWrapsAroundTheList(int loginDays, int id)
    {
        var prefs = Path.GetTempFileName();
        File.WriteAllText(prefs, "TotalLoginDays=" + loginDays + "\n");
        EngineHost.UsePrefsFile(prefs);
        Assert.Equal(id, DailyChallenge.TodayChallenge.Id);
        File.Delete(prefs);
    }
}
