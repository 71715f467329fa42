using System.Collections.Generic;

namespace QuateVia.levels
{
    /// <summary>
    /// One level: its name, its settings and its content lines, which the level's adaptation reads.
    /// </summary>
    public class GameLevel
    {
        /// <summary>
        /// The name with its stream, e.g. "Demo:Minimal pair demo 1".
        /// </summary>
        public string FullName { get; private set; }
        public LevelSettings settings = new LevelSettings();
        public List<string> contentRawData = new List<string>();

        public GameLevel(string fullName)
        {
            FullName = fullName;
        }
    }
}
