using QuateVia.adaptation;

namespace QuateVia.game
{
    /// <summary>How item texts are written.</summary>
    public class TextSettings
    {
        public bool showPlayerLetterCaseSetting;
        public ItemCase letterCase;
    }
}
