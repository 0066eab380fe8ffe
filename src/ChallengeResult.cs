using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily challenge's result dialog: its title, the three stars and the clear time.
/// </summary>
public class ChallengeResult : MonoBehaviour
{
    public static readonly Color Yellow = new Color32(255, 208, 0, 255);
    public static readonly Color Gray = Color.gray;

    // Set once the first challenge with all three stars has shown the daily-unlock popup.
    const string DailyUnlockKey = "ChallengeSkinUnlocked";

    [SerializeField]
    CanvasGroup canvasGroup;
    [SerializeField]
    Text title;
    [SerializeField]
    Image star1, star2, star3;
    [SerializeField]
    Text timeText;

    Action retry;

    public void Show(bool clear, ChallengeData data, Action onDailyUnlock, Action retry, float seconds)
    {
        this.retry = retry;
        title.text = L.Loc(39, data.Id);
        star1.color = data.IsSecondOK ? Yellow : Gray;
        star2.color = data.IsStarOK ? Yellow : Gray;
        star3.color = data.IsSmoothOK ? Yellow : Gray;
        timeText.text = clear ? string.Format("{0:00.00}", seconds) : string.Empty;
        canvasGroup.Show();

        if (data.IsCompleted && PlayerPrefs.GetInt(DailyUnlockKey, 0) == 0)
        {
            PlayerPrefs.SetInt(DailyUnlockKey, 1);
            onDailyUnlock();
        }
    }

    public void Retry()
    {
        retry();
    }
}
