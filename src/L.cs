/*
 * Holds a fixed table of UI strings in English, Japanese and Simplified Chinese and returns the
 * one for the current language. The static constructor picks the language once and indexes the
 * table by id. The language comes from a value saved in PlayerPrefs if there is one, otherwise
 * from the device language. SetLangByUser saves a new choice and recomputes the language. Loc
 * looks up an id and, when one integer argument is given, puts it into the string's {0}
 * placeholder.
 */
using System.Collections.Generic;
using UnityEngine;

public static class L
{
    /// <summary>
    /// Loc only has cases for ChineseSimplified and Japanese. Any other value, including one saved
    /// through SetLangByUser, gets the English text.
    /// </summary>
    public static SystemLanguage CurrentLanguage;

    /// <summary>
    /// PlayerPrefs key that stores the user's chosen language as the int value of SystemLanguage.
    /// </summary>
    const string LangSettingByUserKey = "LangSettingByUser";

    /// <summary>
    /// Named ids for some table rows. Each one must equal a LangSet Id so that the langMap lookup
    /// in Loc finds it.
    /// </summary>
    public const int GAME_TITLE = 0;
    public const int TAP_TO_START = 1;
    public const int SKINS = 2;
    public const int VIP = 3;
    public const int DAILY = 4;
    public const int UNLOCK_SKIN = 17;
    public const int TUTORIAL_TITLE = 18;
    public const int TUTORIAL_TEXT1 = 19;
    public const int TUTORIAL_TEXT2 = 20;

    //ここに設定を入力する
    #region Custom

    private static readonly Dictionary<int, LangSet> langMap;

    /// <summary>
    /// Ids must be unique, because Dictionary.Add in the static constructor throws on a repeated
    /// key. Rows containing {0} expect one argument through Loc. The "Level n" in id 24 has no
    /// placeholder, so it is returned as written.
    /// </summary>
    private static readonly LangSet[] langs = new[]
    {
        new LangSet(0, "Sling and Jump", "Sling and Jump", "悠来荡去"),
        new LangSet(1, "TAP TO START", "TAP TO START", "轻按起跳"),
        new LangSet(2, "SKINS", "キャラ", "角色人物"),
        new LangSet(3, "VIP", "広告削除","VIP"),
        new LangSet(4, "DAILY","デイリー", "每日任务"),
        new LangSet(5, "Remove Ads","広告削除","去广告"),
        new LangSet(6, "Non-Rewarded Ads Removed","バナーと割り込み広告が\n削除されます","去除广告栏及弹出式广告"),
        new LangSet(7, "Restore Purchase","購入復元","恢复内购"),
        new LangSet(8, "Thank you!", "Thank you!", "感谢购买！"),
        new LangSet(9, "SKIN SELECT","キャラ選択","选择人物"),
        new LangSet(10,"Clear Level {0}","Level {0}をクリア","通关Level {0}"),
        new LangSet(11, "Play {0} Games","ゲームを{0}回プレイ","玩{0}次游戏"),
        new LangSet(12, "Reach Hidden Goal of Level {0}","Level {0}の\n隠しゴールに到達","到达Level {0}的隐藏终点"),
        new LangSet(13, "Day {0}","{0}日目ログイン","第{0}天登录"),
        new LangSet(14, "Get 3 stars in Daily Challenge","デイリーチャレンジで\n☆☆☆獲得","在每日挑战中获得三星评价"),
        new LangSet(15, "Collect {0} Trophies", "トロフィーを{0}個集める","收集{0}座奖杯"),
        new LangSet(16, "Collect {0} Crowns","クラウンを{0}個集める","收集{0}个皇冠"),
        new LangSet(17, "Unlocked!", "新キャラ！","新人物解锁！"),
        new LangSet(18, "Tutorial","チュートリアル","教程"),
        new LangSet(19, "1. Hold finger","1. 押し続けて","1. 按住不放"),
        new LangSet(20, "2. Release!","2. 離す！","2. 松开！"),
        new LangSet(21, "1. HOLD TO CONNECT","1. 押しっぱなしにして","1. 按住不放"),
        new LangSet(22, "2. RELEASE TO JUMP","2. 離してジャンプ！","2. 松开起跳"),
        new LangSet(23, "Retry","Retry","再试一次"),
        new LangSet(24, "Level n CLEARED!","Level n CLEAR!","Level n CLEAR!"),
        new LangSet(25, "Next Level", "Next Level","下一关"),
        new LangSet(26, "Like our game?", "気に入りましたか？","喜欢这个游戏吗？"),
        new LangSet(27, "Please rate us.", "よろしければ評価をお願いします！","请给我们五星好评！"),
        new LangSet(28, "Please tell us what you didn't like:","気に入らなかった点を教えてください:","请告知我们您的意见。"),
        new LangSet(29, "TIPS\n\nAvoid walls, and find the best way to the goal.","ヒント\n\n壁を飛びこして\nゴールを目指そう","提示\n\n按住拉绳，松开起跳"),
        new LangSet(30, "TIPS\n\nSpin many times to speed up!", "ヒント\n\n何度も回転して\nスピードアップしよう！","提示\n\n来回摇晃几次来加速"),
        new LangSet(31, "TIPS\n\nLet's move back and forth many times if distance is not enough","ヒント\n\n距離が足りないときは\n何度も揺れて勢いをつけよう","提示\n\n摇得太慢就不急着起跳，\n再来回摇摆几次"),
        new LangSet(32, "TIPS\n\nYou can also pass under the bar","ヒント\n\nバーの下も通れます","提示\n\n从柱子下方也可以通过"),
        new LangSet(33, "TIPS\n\nLooking back there may be a goal","ヒント\n\n後ろにゴールがあるかも？","提示\n\n往后跳，说不定有另一个终点"),
        new LangSet(34, "Daily Challenge Vol.{0}","デイリーチャレンジ No.{0}","每日挑战{0}"),
        new LangSet(35, "Get 3 stars!","星を3つ集めよう！","获取3颗星"),
        new LangSet(36, "Goal within {0}sec","{0}秒以内にクリア","{0}秒内通关"),
        new LangSet(37, "Get a secret star","隠された星を獲得","获取隐藏星星"),
        new LangSet(38, "SMOOTH x{0}","SMOOTH x{0} を達成","达成SMOOTH x{0}"),
        new LangSet(39, "Challenge {0}","チャレンジ {0}","挑战{0}"),
        new LangSet(40, "Collect crown?","クラウンを獲得しますか？","获取皇冠吗？"),
        new LangSet(41, "Collect","獲得する","获取"),
        new LangSet(42, "Skip","キャンセル","跳过"),
        new LangSet(43, "Collect trophy?","トロフィーを獲得しますか？","获取奖杯吗"),
        new LangSet(44, "Collect","獲得する","获取"),
        new LangSet(45, "Skip","キャンセル","跳过"),
        new LangSet(46, "Skip Level", "レベルをスキップ", "跳过本关")
    };
    

    #endregion


    static L()
    {
        // The language is resolved before the table is built. Both happen once, before the first
        // use of any member of L.
        CurrentLanguage = GetLang();

        langMap = new Dictionary<int, LangSet>();

        foreach (var set in langs)
        {
            langMap.Add(set.Id, set);
        }
    }

    static SystemLanguage GetLang()
    {
        // A saved choice takes priority over the device language and is returned as stored,
        // without the two-language filter used below.
        if (PlayerPrefs.HasKey(LangSettingByUserKey))
        {
            return (SystemLanguage)PlayerPrefs.GetInt(LangSettingByUserKey, 0);
        }
        else
        {
            SystemLanguage systemLang = Application.systemLanguage;
            // Only these two device languages are kept. For example, ChineseTraditional or French
            // falls back to English.
            if (systemLang == SystemLanguage.ChineseSimplified || systemLang == SystemLanguage.Japanese)
            {
                return systemLang;
            }
            else
            {
                return SystemLanguage.English;
            }
        }
    }

    public static void SetLangByUser(SystemLanguage langSetting)
    {
        PlayerPrefs.SetInt(LangSettingByUserKey, (int)langSetting);
        // Recomputed through GetLang so the saved value is what takes effect. This method does not
        // update labels that have already been set.
        CurrentLanguage = GetLang();
    }

    /// <summary>
    /// 現在設定されている言語に基づいたローカライズをする
    /// </summary>
    public static string Loc(int id, params int[] param)
    {
        // With arguments, exactly one is expected. Debug.Assert only logs when this is broken, and
        // only param[0] is used. Example: Loc(10, 3) in English gives "Clear Level 3". An id
        // missing from langMap throws KeyNotFoundException.
        if(param.Length>0)
        {
            Debug.Assert(param.Length == 1);
            switch (CurrentLanguage)
            {
                case SystemLanguage.ChineseSimplified:
                    var szChineseSimplifiedSet = langMap[id];
                    return string.Format(szChineseSimplifiedSet.Chinese, param[0]);
                case SystemLanguage.Japanese:
                    var jaLocalizedSet = langMap[id];
                    return string.Format(jaLocalizedSet.Japanese, param[0]);
                default:
                    return string.Format(langMap[id].English, param[0]);
            }
        }
        else
        {
            // Without arguments the stored text is returned as is, so any {0} in it stays literal.
            switch (CurrentLanguage)
            {
                case SystemLanguage.ChineseSimplified:
                    var szChineseSimplifiedSet = langMap[id];
                    return szChineseSimplifiedSet.Chinese;
                case SystemLanguage.Japanese:
                    var jaLocalizedSet = langMap[id];
                    return jaLocalizedSet.Japanese;
                default:
                    return langMap[id].English;
            }
        }
    }

    /// <summary>
    /// One row of the table: an id plus the same text in the three supported languages.
    /// </summary>
    struct LangSet
    {
        public int Id;
        public string English, Japanese, Chinese;

        public LangSet(int id, string english, string japanese,string chinese)
        {
            this.Id = id;
            this.English = english;
            this.Japanese = japanese;
            this.Chinese = chinese;
        }
    }
}
