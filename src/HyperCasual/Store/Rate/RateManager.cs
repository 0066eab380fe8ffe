using UnityEngine;

namespace HyperCasual.Store.Rate
{
    /// <summary>
    /// Asks the store to show its review prompt, at most once ever.
    /// </summary>
    public class RateManager : SettingsObject<RateManager>
    {
        private const string RateDialogShownKey = "RateDialogShown";

        public void Init()
        {
            IsInitialized = true;
        }

        public bool IsValid()
        {
            return StoreReview.IsAvailable;
        }

        public bool ShowRateDialog()
        {
            if (PlayerPrefs.GetInt(RateDialogShownKey, 0) == 1 || !StoreReview.RequestReview())
            {
                return false;
            }
            PlayerPrefs.SetInt(RateDialogShownKey, 1);
            return true;
        }
    }
}
