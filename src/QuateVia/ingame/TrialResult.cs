namespace QuateVia.ingame
{
    /// <summary>
    /// How a trial ended, as the module reports it to the adaptation.
    /// </summary>
    public enum TrialResult
    {
        CorrectOnFirst,
        Canceled,
    }
}
