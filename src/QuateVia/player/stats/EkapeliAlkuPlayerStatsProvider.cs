namespace QuateVia.player.stats
{
    /// <summary>Statistics of the Ekapeli profiles, over the given letters.</summary>
    public class EkapeliAlkuPlayerStatsProvider : IPlayerStatsProvider
    {
        public readonly string[] letters;
        public bool showCorrectPercentageSorting { get; set; }

        public EkapeliAlkuPlayerStatsProvider(string[] letters)
        {
            this.letters = letters;
        }
    }
}
