/*
 * Runs the daily challenge panel. It picks a challenge from the login-day count plus a static
 * offset that the arrow buttons move, fills in the title, star colors and condition texts, and
 * loads the Main scene in challenge mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DailyChallenge : AutoCreateSingletonMonoBehaviour<DailyChallenge>
{
    [SerializeField]
    CanvasGroup canvasGroup;
    [SerializeField]
    Image star1, star2, star3;
    [SerializeField]
    Text title;
    [SerializeField]
    Text desctiption;
    [SerializeField]
    Text condition1, condition2, condition3;

    static int DiffDay = 0;
    [SerializeField]
    Image leftArrowImage;
    [SerializeField]
    Image rightArrowImage;

    /// <summary>
    /// Day counts from zero, so while DiffDay is 0 the arrows need at least eight login days.
    /// </summary>
    static bool IsAfter1Week => Day >= 7;
    static int Day
    {
        get
        {
            var totalLoginDays = HyperCasual.User.UserDataManager.Instance.GetTotalLoginDays();
            // A zero or negative login count is treated as the first day, which gives Day 0 before
            // the offset is added.
            if (totalLoginDays <= 0)
            {
                totalLoginDays = 1;
            }
            return totalLoginDays - 1 + DiffDay;
        }
    }
    /// <summary>
    /// Wraps by the number of challenges: with 10 challenges, Day 12 picks entry 2.
    /// </summary>
    public static ChallengeData TodayChallenge => DailyChallenges.Data[Day % DailyChallenges.Data.Length];

    void Awake()
    {
        leftArrowImage.gameObject.SetActive(IsAfter1Week);
        rightArrowImage.gameObject.SetActive(IsAfter1Week);
    }


    public void Left()
    {
        // When the offset reaches 0 or below, the challenge count is added back, so DiffDay stays
        // positive and Day never goes negative. With 10 challenges, DiffDay 1 becomes 10.
        DiffDay--;
        if (DiffDay <= 0)
        {
            DiffDay += DailyChallenges.Data.Length;
        }
        Show();
    }

    public void Right()
    {
        // The offset can grow without limit, because the modulo in TodayChallenge handles the
        // wrapping.
        DiffDay++;
        Show();
    }

    public void Show()
    {
        canvasGroup.Show();
        var data = TodayChallenge;
        title.text = L.Loc(34, data.Id);
        desctiption.text = L.Loc(35);
        star1.color = data.IsSecondOK ? ChallengeResult.Yellow : ChallengeResult.Gray;
        star2.color = data.IsStarOK ? ChallengeResult.Yellow : ChallengeResult.Gray;
        star3.color = data.IsSmoothOK ? ChallengeResult.Yellow : ChallengeResult.Gray;
        condition1.text = L.Loc(36, data.ClearSecond);
        condition2.text = L.Loc(37);
        condition3.text = L.Loc(38, data.SmoothCount);
    }

    public void Hide()
    {
        canvasGroup.Hide();
    }

    public void StartChallenge()
    {
        canvasGroup.Hide();
        GameDecider.NextGame = GameType.Challenge;
        SceneManager.LoadScene("Main");
    }
}
