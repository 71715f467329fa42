using QuateVia.levels;

namespace QuateVia.ingame
{
    /// <summary>
    /// The level played last and its result, for the level selector to take once.
    /// </summary>
    public class LastFinishedLevelInfo
    {
        public GameLevel level;
        public LevelResultStats result;
    }
}
