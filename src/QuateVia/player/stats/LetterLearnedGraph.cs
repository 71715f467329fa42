namespace QuateVia.player.stats
{
    /// <summary>A graph of when each of the given letters was learned.</summary>
    public class LetterLearnedGraph : IPlayerDataListener
    {
        public readonly string[] letters;

        public LetterLearnedGraph(string[] letters)
        {
            this.letters = letters;
        }
    }
}
