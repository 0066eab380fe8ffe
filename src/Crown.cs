/*
 * Holds one crown flag per stage and saves it to PlayerPrefs as a string of '1' and '0'
 * characters. Init must run before any other member, because the array stays null until then;
 * extra stages always count as crowned and are never stored.
 */
using System.Linq;
using System.Text;
using UnityEngine;

public static class Crown
{
    const string Key = "Crown";
    static bool[] crowns;

    public static int CollectCount => crowns.Count(x => x);
    public static int TotalCount => crowns.Length;

    public static void Init()
    {
        crowns = new bool[Stages.Data.Length];
        var str = PlayerPrefs.GetString(Key, string.Empty);
        for (int i = 0; i < str.Length; i++)
        {
            crowns[i] = str[i] == '1';
        }
    }

    public static bool IsCrowned(int level)
    {
        if (Stages.IsExtraStage(level))
        {
            return true;
        }
        // Level numbers start at 1, so level 1 reads crowns[0].
        return crowns[level - 1];
    }

    public static void EarnCrown(int level)
    {
        if (Stages.IsExtraStage(level))
        {
            return;
        }
        crowns[level - 1] = true;
        Singletons.Instance.CheckUnlock();
        Save();
    }

    static void Save()
    {
        var sb = new StringBuilder();
        foreach (var item in crowns)
        {
            sb.Append(item ? '1' : '0');
        }
        PlayerPrefs.SetString(Key, sb.ToString());
    }
}
