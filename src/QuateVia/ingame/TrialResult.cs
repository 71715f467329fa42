namespace QuateVia.ingame
{
    /// <summary>
    /// How a trial ended, as the module reports it to the adaptation.
    /// </summary>
    public enum TrialResult
    {
        CorrectOnFirst,
        Canceled,
        /// <summary>Answered right after mistakes.</summary>
        CorrectAfterWrong,
        /// <summary>Ended on a mistake.</summary>
        Wrong,
    }
}
