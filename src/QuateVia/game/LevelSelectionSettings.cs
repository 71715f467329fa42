using QuateVia.level;
using QuateVia.levelchooser;

namespace QuateVia.game
{
    /// <summary>
    /// How the player chooses levels: the selector's style, the practice and assessment level
    /// streams, the fluency duration and the chooser that picks the next level.
    /// </summary>
    public class LevelSelectionSettings
    {
        public LevelSelectorType selectorType;
        public string practiceStreamName;
        public string assessmentStreamName;
        /// <summary>Length of a fluency activity in seconds; -1 for none.</summary>
        public int fluencyDurationSeconds;
        public bool showAllLevels;
        public LevelChooser levelChooser;

        public LevelSelectionSettings(LevelSelectorType selectorType, string practiceStreamName = null, string assessmentStreamName = null,
                                      int fluencyDurationSeconds = -1, bool showAllLevels = false, LevelChooser levelChooser = null)
        {
            this.selectorType = selectorType;
            this.practiceStreamName = practiceStreamName;
            this.assessmentStreamName = assessmentStreamName;
            this.fluencyDurationSeconds = fluencyDurationSeconds;
            this.showAllLevels = showAllLevels;
            this.levelChooser = levelChooser;
        }
    }
}
