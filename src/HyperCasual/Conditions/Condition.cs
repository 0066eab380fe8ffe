using System;

namespace HyperCasual.Conditions
{
    /// <summary>
    /// A rule checked each time an ad is about to show.
    /// </summary>
    public class Condition
    {
        private readonly Func<bool> isMet;

        public Condition(Func<bool> isMet)
        {
            this.isMet = isMet;
        }

        public bool IsMet()
        {
            return isMet();
        }
    }
}
