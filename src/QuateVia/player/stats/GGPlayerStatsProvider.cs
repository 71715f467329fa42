namespace QuateVia.player.stats
{
    /// <summary>Statistics of the GraphoGame profiles.</summary>
    public class GGPlayerStatsProvider : IPlayerStatsProvider
    {
        public bool showCorrectPercentageSorting { get; set; }
    }
}
