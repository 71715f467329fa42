namespace QuateVia.levels
{
    /// <summary>
    /// Rule that decides whether a level is passed; Always is the default of an unset field.
    /// </summary>
    public enum LevelPassType
    {
        Always,
        MaxMistakes,
        CorrectPercentage,
        AdaptationDetermines,
    }
}
