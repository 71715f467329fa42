namespace QuateVia.ingame
{
    /// <summary>
    /// The result of a played level, as the level summary shows it.
    /// </summary>
    public class LevelResultStats
    {
        public bool levelPassed;
        public int rewardCoins;
        /// <summary>Share of correct answers, 0-100; NaN when nothing was answered.</summary>
        public float correctPercentage;
        /// <summary>Why the level was failed; null or empty when there is no reason to show.</summary>
        public string failReason;
    }
}
