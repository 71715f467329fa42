namespace QuateVia.player.alerts
{
    /// <summary>Alerts of repeated mistakes in the given letters.</summary>
    public class LetterMistakeAlertProcessor : IPlayerDataListener
    {
        public readonly string[] letters;

        public LetterMistakeAlertProcessor(string[] letters)
        {
            this.letters = letters;
        }
    }
}
