using System;
using UnityEngine;

namespace HyperCasual
{
    /// <summary>
    /// A span of time that Unity can serialize, kept in seconds.
    /// </summary>
    [Serializable]
    public class UnityTimeSpan
    {
        [SerializeField]
        private float totalSeconds;

        public static UnityTimeSpan CreateFromTotalSeconds(float seconds)
        {
            return new UnityTimeSpan { totalSeconds = seconds };
        }

        public float ToTotalSeconds()
        {
            return totalSeconds;
        }
    }
}
