/*
 * Keeps the names of this profile's four level streams. The constructor sets each one once, and
 * the readonly fields keep them fixed from then on.
 */
namespace QuateVia.levelchooser
{
    /// <summary>Sanatreeni: practice, words, fluency and duration practice streams.</summary>
    public class SanatreeniLevelChooser : LevelChooser
    {
        public readonly string practiceStream;
        public readonly string wordsStream;
        public readonly string fluencyStream;
        public readonly string durationPracticeStream;

        /// <summary>
        /// Stores each argument unchanged in the field of the same name; nothing validates them.
        /// </summary>
        public SanatreeniLevelChooser(string practiceStream, string wordsStream, string fluencyStream, string durationPracticeStream)
        {
            this.practiceStream = practiceStream;
            this.wordsStream = wordsStream;
            this.fluencyStream = fluencyStream;
            this.durationPracticeStream = durationPracticeStream;
        }
    }
}
