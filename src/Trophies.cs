/*
 * Keeps one collected flag per regular stage, saved in PlayerPrefs as a string of '1' and '0'
 * characters in stage order. Init must run before any other member, because it allocates the array
 * that every other member reads.
 */
using System.Linq;
using System.Text;
using UnityEngine;

public static class Trophies
{
    const string Key = "Trophies";
    static bool[] trophies;

    public static int CollectCount
    {
        get { return trophies.Count(x => x); }
    }

    public static int TotalCount
    {
        get { return trophies.Length; }
    }

    public static void Init()
    {
        trophies = new bool[Stages.Data.Length];
        var data = PlayerPrefs.GetString(Key, string.Empty);
        // A saved string shorter than the table leaves the remaining stages false.
        for (int i = 0; i < data.Length; i++)
        {
            trophies[i] = data[i] == '1';
        }
    }

    public static bool IsTrophied(int level)
    {
        // Extra stages always count as trophied and never earn or save a flag.
        if (Stages.IsExtraStage(level)) { return true; }
        return trophies[level - 1];
    }

    public static void EarnTrophy(int level)
    {
        if (Stages.IsExtraStage(level)) { return; }
        trophies[level - 1] = true;
        // CheckUnlock sees the new flag before it is written to PlayerPrefs.
        Singletons.Instance.CheckUnlock();
        Save();
    }

    static void Save()
    {
        var sb = new StringBuilder();
        foreach (var t in trophies)
        {
            sb.Append(t ? '1' : '0');
        }
        PlayerPrefs.SetString(Key, sb.ToString());
    }
}
