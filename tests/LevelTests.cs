/*
 * Checks stage play. Launches through Host seed progress, drive the player with move, press,
 * release and collide commands, and then read the shows and the saved progress. Launch starts play
 * directly, and Land ends a run at the goal and shows the result. The last test calls Stages and
 * StageScoreManager in-process to check where extra stages begin.
 */
using System.IO;
using HyperCasual.StageSystem;
using UnityEngine;
using Xunit;

public class LevelTests
{
    internal const string Launch = "frames 20\ncall Game.GamePreparation\ncall Game.GameStart\n";
    /// <summary>
    /// Collides with Goal after a move and waits before showing, so a run ending in Land has the
    /// result screen as its last show.
    /// </summary>
    internal const string Land = "move 14 -1\ncollide Goal\nframes 120\nshow\n";

    [Fact]
    public void TutorialBoardShowsOnceThenHoldAndReleasePromptsPauseTheFirstLevel()
    {
        using var host = new Host();
        // Five shows: the tutorial board, the hold prompt, the release prompt after moving on,
        // play after release with no prompt, and Land's result.
        var output = host.Run("frames 20\ncall Game.GamePreparation\nframes 20\nshow\ncall TutorialBoard.OK\ncall Game.GameStart\n"
            + "move 1 3\nframes 2\nshow\npress\nframes 12\nmove 9 3\nframes 2\nshow\nrelease\nframes 2\nshow\n" + Land);
        var shows = output.Split("> show");
        Assert.Contains("1. Hold finger", shows[1]);
        Assert.Contains("1. HOLD TO CONNECT", shows[2]);
        Assert.Contains("2. RELEASE TO JUMP", shows[3]);
        Assert.DoesNotContain("RELEASE TO JUMP", shows[4]);
        Assert.Contains("Level 1 / CLEARED!", shows[5]);
        Assert.Equal("1", host.Saved("IsTutorialShown"));
        // A second launch on the same prefs, where IsTutorialShown is now 1, skips the board.
        Assert.DoesNotContain("Hold finger", Host.LastShow(host.Run("frames 20\ncall Game.GamePreparation\nframes 20\nshow\n")));
    }

    [Fact]
    public void ClearShowsTheResultSavesProgressAndHelpersJumpOnEvenLevels()
    {
        using var host = new Host("MaxClearStageID=1", "IsTutorialShown=1");
        var shown = Host.LastShow(host.Run(Launch + "frames 30\n" + Land));
        Assert.Contains("Level 2 / CLEARED!", shown);
        Assert.Contains("03.92", shown);
        Assert.Contains("00.50", shown);
        // Counts occurrences of "(Clone) ": six instantiated objects listed on the result screen.
        Assert.Equal(6, shown.Split("(Clone) ").Length - 1);
        Assert.Contains("Skin5 at", shown);
        // The entry for the player's clone, with Skin0, must end in jumping.
        Assert.Matches(@"\{PlayerPrefab\(Clone\) Skin0 at \([^)]*\) jumping\}", shown);
        Assert.Equal("2", host.Saved("MaxClearStageID"));
    }

    [Fact]
    public void FailShowsRetryWithoutSkipAndRetryStartsTheLevelAgainAtOnce()
    {
        using var host = new Host("MaxClearStageID=1", "IsTutorialShown=1");
        var output = host.Run(Launch + "collide Obstacle\nframes 5\nshow\ncall Game.Retry\nframes 3\nshow\n");
        var fail = output.Split("> show")[1];
        Assert.Contains("event FailStage Level=2", output);
        Assert.Contains("[GameOverCanvas]\n  <RetryButton>\n  Retry\n", fail);
        Assert.DoesNotContain("Skip Level", fail);
        // Searches only after the Retry call, so the StartStage line must come from the retry
        // itself.
        Assert.Contains("event StartStage Level=2", fail.Substring(fail.IndexOf("> call Game.Retry")));
        Assert.DoesNotContain("GameOverCanvas", Host.LastShow(output));
    }

    [Fact]
    public void NextLevelAndHomeGoToTheTitleAndProgressSurvivesARestart()
    {
        using var host = new Host("MaxClearStageID=1", "IsTutorialShown=1");
        Assert.Contains("Level 3", Host.LastShow(host.Run(Launch + Land + "call Game.GoToNextLevel\nframes 5\nshow\n")));
        // The second run reuses the prefs saved by the first, so going home after a fail still
        // opens on level 3.
        Assert.Contains("Level 3", Host.LastShow(host.Run(Launch + "collide Obstacle\ncall Game.GoToHome\nframes 5\nshow\n")));
    }

    [Fact]
    public void ExtraStageClearIsSavedAndOffersNoCrownOrTrophy()
    {
        // A cleared count of 100 makes the launch play extra stage 1.
        using var host = new Host("MaxClearStageID=100");
        var shown = Host.LastShow(host.Run(Launch + "move 300 -1\ncollide Goal\nframes 120\nshow\n"));
        Assert.Contains("Extra 1 / CLEARED!", shown);
        Assert.DoesNotContain("Collect", shown);
        Assert.Equal("1", host.Saved("ExtraClearedLevel"));
        Assert.Null(host.Saved("Crown"));
    }

    [Theory]
    [InlineData("MaxClearStageID=5", "Level 6")]
    [InlineData("MaxClearStageID=100\nExtraClearedLevel=5", "Extra 6")]
    public void TitleOpensOnTheLevelAfterSavedProgress(string prefs, string level)
    {
        // Each InlineData string holds one pref per line and is split into separate Host entries.
        using var host = new Host(prefs.Split('\n'));
        Assert.Contains("  " + level + "\n", Host.LastShow(host.Run("frames 20\nshow\n")));
    }

    [Fact]
    public void AnExtraStageIsTheSameEachTimeItsLevelIsPlayed()
    {
        // Each call launches a fresh Host at the given cleared count and returns the printed
        // gauge. Equal strings for 105 and a different one for 106 show that the layout depends on
        // the level alone.
        string Gauge(int cleared)
        {
            using var host = new Host("MaxClearStageID=" + cleared);
            var shown = Host.LastShow(host.Run(Launch + "move 10 0\nframes 1\nshow\n"));
            return shown.Substring(shown.IndexOf("(ProgressGauge"));
        }
        Assert.Equal(Gauge(105), Gauge(105));
        Assert.NotEqual(Gauge(105), Gauge(106));
    }

    [Fact]
    public void OnlyTheNextHighBarIsCaughtAndOnlyOnce()
    {
        using var host = new Host("MaxClearStageID=1", "IsTutorialShown=1");
        // The first press hooks a bar and shows SMOOTH x1. Pressing again at once hooks nothing
        // new, and after moving on and waiting, a press shows no SMOOTH at all.
        var output = host.Run(Launch + "move 1 3\npress\nframes 5\nshow\nrelease\nframes 2\npress\nframes 5\nshow\n"
            + "release\nmove 6 0\nframes 60\npress\nframes 5\nshow\n");
        var shows = output.Split("> show");
        Assert.Contains("SMOOTH x1", shows[1]);
        Assert.DoesNotContain("SMOOTH x2", shows[2]);
        Assert.DoesNotContain("SMOOTH", shows[3]);
    }

    [Fact]
    public void LevelsPastTheTableAreExtraAndAllClearedNeedsEveryNormalLevel()
    {
        // Points the in-process checks below at a fresh empty temp prefs file.
        EngineHost.UsePrefsFile(Path.GetTempFileName());
        Assert.False(Stages.IsExtraStage(Stages.Data.Length));
        Assert.True(Stages.IsExtraStage(Stages.Data.Length + 1));
        // Stages.Data.Length is the last normal level: one level short of it is not all cleared,
        // and reaching it is.
        StageScoreManager.Default.MaxClearStageID = Stages.Data.Length - 1;
        Assert.False(Stages.IsAllCleared);
        StageScoreManager.Default.MaxClearStageID = Stages.Data.Length;
        Assert.True(Stages.IsAllCleared);
    }
}
