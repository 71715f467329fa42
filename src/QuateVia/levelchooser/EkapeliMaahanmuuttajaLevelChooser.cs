/*
 * Keeps the names of this profile's two level streams. The constructor fixes them, and they are
 * readonly after it.
 */
namespace QuateVia.levelchooser
{
    /// <summary>The immigrants' Ekapeli: practice levels with story rewards.</summary>
    public class EkapeliMaahanmuuttajaLevelChooser : LevelChooser
    {
        public readonly string practiceStream;
        public readonly string rewardStream;

        /// <summary>
        /// Stores both arguments as given, with no checks.
        /// </summary>
        public EkapeliMaahanmuuttajaLevelChooser(string practiceStream, string rewardStream)
        {
            this.practiceStream = practiceStream;
            this.rewardStream = rewardStream;
        }
    }
}
