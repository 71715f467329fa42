namespace QuateVia.levels
{
    /// <summary>
    /// Why a level is played; LEVEL is the default of an unset field.
    /// </summary>
    public enum LevelIntention
    {
        LEVEL,
        ASSESSMENT_LEVEL,
        DEMO,
    }
}
