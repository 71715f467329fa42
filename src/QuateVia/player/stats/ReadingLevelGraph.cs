namespace QuateVia.player.stats
{
    /// <summary>Graphs of the letters learned on each reading level.</summary>
    public class ReadingLevelGraph : IPlayerDataListener
    {
    }
}
