/*
 * Keeps the names of this profile's four level streams. The constructor sets each one once, and
 * because they are readonly they cannot change afterwards.
 */
namespace QuateVia.levelchooser
{
    /// <summary>Ekapeli: practice, words, fluency and duration practice streams.</summary>
    public class EkapeliAlkuLevelChooser : LevelChooser
    {
        public readonly string practiceStream;
        public readonly string wordsStream;
        public readonly string fluencyStream;
        public readonly string durationPracticeStream;

        /// <summary>
        /// Stores each argument as given in the field of the same name, with no checks.
        /// </summary>
        public EkapeliAlkuLevelChooser(string practiceStream, string wordsStream, string fluencyStream, string durationPracticeStream)
        {
            this.practiceStream = practiceStream;
            this.wordsStream = wordsStream;
            this.fluencyStream = fluencyStream;
            this.durationPracticeStream = durationPracticeStream;
        }
    }
}
