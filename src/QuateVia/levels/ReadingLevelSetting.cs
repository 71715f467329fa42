namespace QuateVia.levels
{
    /// <summary>The reading levels a player can be set to.</summary>
    public enum ReadingLevelSetting
    {
        Automatic,
        Letters,
        Words,
        AuditoryDuration,
        Fluency
    }
}
