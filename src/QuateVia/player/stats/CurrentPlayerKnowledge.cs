namespace QuateVia.player.stats
{
    /// <summary>The current player's knowledge of the given letters.</summary>
    public class CurrentPlayerKnowledge : IPlayerDataListener
    {
        public readonly string[] letters;

        public CurrentPlayerKnowledge(string[] letters)
        {
            this.letters = letters;
        }
    }
}
