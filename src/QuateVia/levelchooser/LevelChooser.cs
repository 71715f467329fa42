namespace QuateVia.levelchooser
{
    /// <summary>Picks the next level from the profile's level streams.</summary>
    public abstract class LevelChooser
    {
    }
}
