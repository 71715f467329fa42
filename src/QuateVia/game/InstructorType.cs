namespace QuateVia.game
{
    /// <summary>The teacher character shown at the activities.</summary>
    public enum InstructorType
    {
        Starling,
        Pelican
    }
}
