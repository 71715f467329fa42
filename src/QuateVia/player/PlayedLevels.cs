using System.Collections.Generic;
using System.Linq;
using QuateVia.levels;

namespace QuateVia.player
{
    /// <summary>The levels a player has passed, as kept in the progress (ProgressID.playedLevels).</summary>
    public class PlayedLevels
    {
        readonly PlayerProgress progress;

        public PlayedLevels(PlayerProgress progress)
        {
            this.progress = progress;
        }

        Dictionary<string, int> TimesPassed
        {
            get { return progress.GetSetting(ProgressID.playedLevels, new Dictionary<string, int>()); }
        }

        /// <summary>The share of the level list passed at least once, 0 to 1.</summary>
        public float GetPassedPercentage(GameLevels levels)
        {
            if (levels.levels.Count == 0) return 0;
            Dictionary<string, int> passed = TimesPassed;
            return levels.levels.Count(l => passed.ContainsKey(l.FullName)) / (float)levels.levels.Count;
        }

        /// <summary>Counts one more pass of the level.</summary>
        public void LevelPassed(string fullName)
        {
            Dictionary<string, int> passed = TimesPassed;
            passed.TryGetValue(fullName, out int times);
            passed[fullName] = times + 1;
            progress.SetSetting(ProgressID.playedLevels, passed, DataChangeImportance.Normal);
        }

        /// <summary>All passes of all levels.</summary>
        public int GetTimesPassed()
        {
            return TimesPassed.Values.Sum();
        }
    }
}
