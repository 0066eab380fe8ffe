using System;
using UnityEngine;

namespace HyperCasual.User
{
    /// <summary>
    /// The player's saved totals: login days (one per calendar day) and games played.
    /// </summary>
    public class UserDataManager
    {
        private const string TotalLoginDaysKey = "TotalLoginDays";
        private const string LastLoginDateKey = "LastLoginDate";
        private const string TotalGamesKey = "TotalGames";

        public static UserDataManager Instance { get; } = new UserDataManager();

        public int GetTotalLoginDays()
        {
            return PlayerPrefs.GetInt(TotalLoginDaysKey, 0);
        }

        public int GetTotalGames()
        {
            return PlayerPrefs.GetInt(TotalGamesKey, 0);
        }

        /// <summary>
        /// Counts today's login unless it was already counted. Returns true on a new day.
        /// </summary>
        public bool CountLogin()
        {
            var today = DateTime.Now.ToString("yyyy-MM-dd");
            if (PlayerPrefs.GetString(LastLoginDateKey, string.Empty) == today)
            {
                return false;
            }
            PlayerPrefs.SetString(LastLoginDateKey, today);
            PlayerPrefs.SetInt(TotalLoginDaysKey, GetTotalLoginDays() + 1);
            return true;
        }

        public void CountGame()
        {
            PlayerPrefs.SetInt(TotalGamesKey, GetTotalGames() + 1);
        }
    }
}
