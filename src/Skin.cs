using System.Linq;
using HyperCasual.StageSystem;
using HyperCasual.User;
using UnityEngine;

/// <summary>
/// The player's skins: each one's unlock condition, and the chosen one (saved as
/// "CurrentSkinIndex").
/// </summary>
public static class Skin
{
    enum Condition { Free, ClearLevel, PlayGames, AnotherGoal, LoginDay, Daily, Trophies, Crowns }

    /// <summary>
    /// Entry i is skin i; Game.Skins holds one sprite per entry. The value is the level, the count
    /// or the day.
    /// </summary>
    static readonly (Condition condition, int value)[] table = new[]
    {
        (Condition.Free, 0),
        (Condition.ClearLevel, 1),
        (Condition.PlayGames, 10),
        (Condition.ClearLevel, 5),
        (Condition.LoginDay, 2),
        (Condition.Crowns, 3),
        (Condition.ClearLevel, 10),
        (Condition.AnotherGoal, 11),
        (Condition.PlayGames, 30),
        (Condition.Trophies, 5),
        (Condition.LoginDay, 4),
        (Condition.ClearLevel, 20),
        (Condition.Daily, 0),
        (Condition.AnotherGoal, 21),
        (Condition.Crowns, 10),
        (Condition.LoginDay, 7),
        (Condition.ClearLevel, 30),
        (Condition.AnotherGoal, 31),
        (Condition.Trophies, 15),
        (Condition.ClearLevel, 50),
    };

    public static int TotalCount => table.Length;

    public static int CurrentSkinIndex
    {
        get { return PlayerPrefs.GetInt("CurrentSkinIndex", 0); }
        set { PlayerPrefs.SetInt("CurrentSkinIndex", value); }
    }

    public static bool IsUnlocked(int index)
    {
        var value = table[index].value;
        switch (table[index].condition)
        {
            case Condition.ClearLevel: return StageScoreManager.Default.MaxClearStageID >= value;
            case Condition.PlayGames: return UserDataManager.Instance.GetTotalGames() >= value;
            // Player saves the key when it lands on the level's hidden goal.
            case Condition.AnotherGoal: return PlayerPrefs.GetInt("AnotherGoal" + value, 0) == 1;
            case Condition.LoginDay: return UserDataManager.Instance.GetTotalLoginDays() >= value;
            case Condition.Daily: return DailyChallenges.Data.Any(c => c.IsCompleted);
            case Condition.Trophies: return Trophies.CollectCount >= value;
            case Condition.Crowns: return Crown.CollectCount >= value;
            default: return true;
        }
    }

    /// <summary>
    /// True only on the very login day that unlocks a skin.
    /// </summary>
    public static bool IsUnlockDay(int days)
    {
        return GetUnlockSkinIndex(days) >= 0;
    }

    public static int GetUnlockSkinIndex(int days)
    {
        return System.Array.FindIndex(table, t => t.condition == Condition.LoginDay && t.value == days);
    }

    public static string GetUnlockConditionMessage(int index)
    {
        var value = table[index].value;
        switch (table[index].condition)
        {
            case Condition.ClearLevel: return L.Loc(10, value);
            case Condition.PlayGames: return L.Loc(11, value);
            case Condition.AnotherGoal: return L.Loc(12, value);
            case Condition.LoginDay: return L.Loc(13, value);
            case Condition.Daily: return L.Loc(14);
            case Condition.Trophies: return L.Loc(15, value);
            case Condition.Crowns: return L.Loc(16, value);
            default: return string.Empty;
        }
    }
}
