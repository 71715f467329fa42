namespace QuateVia.game
{
    /// <summary>The state meter shown during an activity.</summary>
    public enum ScoreMeterType
    {
        NONE,
        RADIAL,
        RADIAL_BOTH
    }
}
