namespace QuateVia.levelchooser
{
    /// <summary>Base of a profile's level chooser, which names the profile's level streams.</summary>
    public abstract class LevelChooser
    {
    }
}
