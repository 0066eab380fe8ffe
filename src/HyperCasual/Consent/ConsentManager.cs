using UnityEngine;

namespace HyperCasual.Consent
{
    /// <summary>
    /// The player's consent to ads. This game shows no consent dialog, so the flow records the
    /// decision at once.
    /// </summary>
    public class ConsentManager
    {
        private const string ConsentDecidedKey = "ConsentDecided";

        public static ConsentManager Instance { get; } = new ConsentManager();

        public bool IsDecided
        {
            get
            {
                return PlayerPrefs.GetInt(ConsentDecidedKey, 0) == 1;
            }
        }

        public void Init()
        {
            PlayerPrefs.SetInt(ConsentDecidedKey, 1);
        }
    }
}
