namespace QuateVia.levels
{
    /// <summary>
    /// How a level's answers are analysed.
    /// </summary>
    public enum AnalysisMethod
    {
        LetterSoundTest,
    }
}
