/*
 * Checks the title screen's labels in English, in device languages and in a language chosen by the
 * user, and how localized strings place their parameters.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
    [Fact]
    public void TitleShowsItsLabelsLevelAndSkinCountWithoutTheDailyButton()
    {
        using var host = new Host();
        var shown = Host.LastShow(host.Run("frames 20\nshow\n"));
        // The language is set before calling L.Loc so the expected game title is the English text.
        L.CurrentLanguage = SystemLanguage.English;
        foreach (var label in new[] { L.Loc(L.GAME_TITLE), "TAP TO START", "SKINS", "VIP", "DAILY", "Level 1", "  1\n", "1/20" })
        {
            Assert.Contains(label, shown);
        }
        Assert.DoesNotContain("DailyChallengeButton", shown);
    }

    [Theory]
    [InlineData("Japanese", "キャラ", "広告削除", "デイリー")]
    [InlineData("ChineseSimplified", "角色人物", "VIP", "每日任务")]
    [InlineData("French", "SKINS", "VIP", "DAILY")]
    public void TitleFollowsTheDeviceLanguage(string language, string skins, string vip, string daily)
    {
        using var host = new Host();
        Assert.Contains("  " + skins + "\n  " + vip + "\n  " + daily + "\n", Host.LastShow(host.Run("frames 20\nshow\n", "--lang " + language)));
    }

    [Fact]
    public void ALanguageChosenInTheGameIsSavedAndWinsOverTheDevice()
    {
        using var host = new Host();
        host.Run("call L.SetLangByUser Japanese\n", "--lang ChineseSimplified");
        // The choice is saved as the SystemLanguage number, and a later run shows Japanese despite
        // the Chinese device setting.
        Assert.Equal(((int)SystemLanguage.Japanese).ToString(), host.Saved("LangSettingByUser"));
        Assert.Contains("キャラ", host.Run("frames 20\nshow\n", "--lang ChineseSimplified"));
    }

    [Fact]
    public void ParametersFillTheLanguagesOwnWording()
    {
        L.CurrentLanguage = SystemLanguage.Japanese;
        // Entry 10 with parameter 3: Japanese puts the level before its verb, Chinese puts it
        // after, and German gives the English wording.
        Assert.Equal("Level 3をクリア", L.Loc(10, 3));
        L.CurrentLanguage = SystemLanguage.ChineseSimplified;
        Assert.Equal("通关Level 3", L.Loc(10, 3));
        L.CurrentLanguage = SystemLanguage.German;
        Assert.Equal("Clear Level 3", L.Loc(10, 3));
    }
}
