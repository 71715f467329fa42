namespace QuateVia.player.stats
{
    /// <summary>Gives players' statistics for the player lists.</summary>
    public interface IPlayerStatsProvider : IPlayerDataListener
    {
        bool showCorrectPercentageSorting { get; set; }
    }
}
