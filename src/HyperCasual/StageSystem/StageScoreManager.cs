/*
 * Records each stage's progress. StartStage adds a played game to the user totals and sends a
 * start event. Fail and Success send their events, and Success also raises the saved highest
 * cleared stage, which skin unlocks read. Each event key lists its parameter names in the order
 * the values are passed.
 */
using HyperCasual.Analytics;
using HyperCasual.User;
using UnityEngine;

namespace HyperCasual.StageSystem
{
    /// <summary>
    /// Records the start, failure and clear of each stage and keeps the highest cleared one.
    /// </summary>
    public class StageScoreManager
    {
        private const string MaxClearStageIDKey = "MaxClearStageID";

        private static readonly EventKey<int> StartStageKey = new EventKey<int>("StartStage", "Level");
        private static readonly EventKey<int> FailStageKey = new EventKey<int>("FailStage", "Level");
        private static readonly EventKey<int, int, int> SuccessStageKey = new EventKey<int, int, int>("SuccessStage", "Level", "Crown", "Score");

        public static StageScoreManager Default { get; } = new StageScoreManager();

        public int MaxClearStageID
        {
            get
            {
                return PlayerPrefs.GetInt(MaxClearStageIDKey, 0);
            }
            set
            {
                PlayerPrefs.SetInt(MaxClearStageIDKey, value);
            }
        }

        public void StartStage(int level)
        {
            // The game is counted at the start, not the finish, so a failed stage still counts
            // toward the games the interstitial condition and the skin unlocks use.
            UserDataManager.Instance.CountGame();
            AnalyticsManager.Instance.SendEvent(StartStageKey, level);
        }

        public void Fail(int level)
        {
            AnalyticsManager.Instance.SendEvent(FailStageKey, level);
        }

        public void Success(int level, int crown, int score)
        {
            // This only ever raises the record. Clearing 3 after 5 keeps 5, and clearing 6 after 5
            // stores 6. The default of 0 means no stage is cleared yet.
            if (level > MaxClearStageID)
            {
                MaxClearStageID = level;
            }
            AnalyticsManager.Instance.SendEvent(SuccessStageKey, level, crown, score);
        }
    }
}
