/*
 * Runs the game with preset prefs to check how skins unlock: a run that clears a level or reaches
 * a hidden goal, a new login day, and each unlock condition checked directly against a prefs file.
 * It also checks choosing skins in the skin window and keeping that choice across restarts.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SkinTests
{
    /// <summary>
    /// Builds a LastLoginDate pref line holding the date back days before today, so 0 means today
    /// and 1 means yesterday.
    /// </summary>
    static string Day(int back) => "LastLoginDate=" + DateTime.Now.AddDays(-back).ToString("yyyy-MM-dd");

    [Theory]
    [InlineData("MaxClearStageID=4", "collide Goal", "Clear Level 5", "3: unlocked")]
    [InlineData("MaxClearStageID=10", "collide AnotherGoal", "Reach Hidden Goal of Level 11", "7: unlocked")]
    public void RunThatUnlocksASkinShowsItsPopupAndUseOpensTheSkinWindow(string progress, string end, string condition, string listed)
    {
        using var host = new Host(progress, "IsTutorialShown=1", Day(0));
        // Splitting on the echoed "> show" leaves the output before the first snapshot at index 0,
        // so index 1 is the popup after the run and index 2 is the window after OnUse.
        var shows = host.Run("frames 20\ncall Game.GamePreparation\ncall Game.GameStart\nmove 30 -1\n" + end
            + "\nframes 60\nshow\ncall UnlockDialog.OnUse\nframes 5\nshow\n", "--offline").Split("> show");
        Assert.Contains("[UnlockDialog]\n  Unlocked!", shows[1]);
        Assert.Contains("  " + condition + "\n", shows[1]);
        Assert.DoesNotContain("UnlockDialog", shows[2]);
        Assert.Contains("[SkinWindow]\n  SKIN SELECT", shows[2]);
        Assert.Contains(listed, shows[2]);
    }

    [Fact]
    public void LoginDayPopupShowsOnTheFirstStartOfThatDayOnly()
    {
        // Last login yesterday with three days counted makes this start day 4, which the popup
        // names and the prefs then save.
        using var host = new Host("MaxClearStageID=1", "TotalLoginDays=3", Day(1));
        var shows = host.Run("frames 20\nshow\ncall UnlockDialog.OnOk\nframes 5\nshow\n", "--offline").Split("> show");
        Assert.Contains("[UnlockDialog]\n  Unlocked!", shows[1]);
        Assert.Contains("  Day 4\n", shows[1]);
        Assert.DoesNotContain("UnlockDialog", shows[2]);
        Assert.Equal("4", host.Saved("TotalLoginDays"));
        Assert.DoesNotContain("UnlockDialog", Host.LastShow(host.Run("frames 20\nshow\n", "--offline")));
        // The next day (day 5) unlocks no skin.
        File.WriteAllText(host.Prefs, File.ReadAllText(host.Prefs).Replace(Day(0), Day(1)));
        Assert.DoesNotContain("UnlockDialog", Host.LastShow(host.Run("frames 20\nshow\n", "--offline")));
        Assert.Equal("5", host.Saved("TotalLoginDays"));
    }

    [Fact]
    public void ChosenSkinDressesThePlayerAndIsKeptAfterARestartButALockedOneIsRefused()
    {
        using var host = new Host("MaxClearStageID=1", Day(0));
        var shown = Host.LastShow(host.Run("frames 20\ncall Singletons.ShowSkinWindow\n"
            + "call SkinWindow.Select 1\ncall SkinWindow.Select 2\nframes 2\nshow\n", "--offline"));
        Assert.Contains("{Player Skin1 at", shown);
        Assert.Contains("1: unlocked [current]", shown);
        Assert.Contains("2: Play 10 Games /", shown);
        Assert.Equal("1", host.Saved("CurrentSkinIndex"));
        Assert.Contains("{Player Skin1 at", Host.LastShow(host.Run("frames 20\nshow\n", "--offline")));
    }

    [Theory]
    [InlineData(0, "", "", "")]
    [InlineData(3, "MaxClearStageID=4", "MaxClearStageID=5", "Clear Level 5")]
    [InlineData(8, "TotalGames=29", "TotalGames=30", "Play 30 Games")]
    [InlineData(13, "AnotherGoal11=1", "AnotherGoal21=1", "Reach Hidden Goal of Level 21")]
    [InlineData(10, "TotalLoginDays=3", "TotalLoginDays=4", "Day 4")]
    [InlineData(12, "Challenge5Second=1\nChallenge5Star=1", "Challenge5Second=1\nChallenge5Star=1\nChallenge5Smooth=1", "Get 3 stars in Daily Challenge")]
    [InlineData(9, "Trophies=0111100000", "Trophies=0111110000", "Collect 5 Trophies")]
    [InlineData(5, "Crown=1010000", "Crown=1010001", "Collect 3 Crowns")]
    public void EachConditionKindUnlocksItsSkinOnceMet(int skin, string shortOf, string met, string condition)
    {
        // Loads the prefs from a temporary file and reinitialises crowns, trophies and daily
        // challenges so their state follows those prefs. It then asks whether the skin is
        // unlocked.
        bool Unlocked(string prefs)
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, prefs);
            EngineHost.UsePrefsFile(file);
            Crown.Init();
            Trophies.Init();
            foreach (var challenge in DailyChallenges.Data)
            {
                challenge.Refresh();
            }
            File.Delete(file);
            return Skin.IsUnlocked(skin);
        }
        L.CurrentLanguage = SystemLanguage.English;
        // Skin 0 counts as unlocked even with empty prefs, while every other row must still be
        // locked one step short of its condition.
        Assert.Equal(skin == 0, Unlocked(shortOf));
        Assert.True(Unlocked(met));
        Assert.Equal(condition, Skin.GetUnlockConditionMessage(skin));
    }
}
