namespace QuateVia.player.stats
{
    /// <summary>Statistics of the GG profiles.</summary>
    public class GGPlayerStatsProvider : IPlayerStatsProvider
    {
        public bool showCorrectPercentageSorting { get; set; }
    }
}
