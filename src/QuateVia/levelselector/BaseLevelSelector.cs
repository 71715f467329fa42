using System.Collections.Generic;
using System.Linq;
using QuateVia.ingame;
using QuateVia.levels;
using QuateVia.player;

namespace QuateVia.levelselector
{
    /// <summary>
    /// Base of the level selector modules: opens the selector and starts the player's next level.
    /// </summary>
    public abstract class BaseLevelSelector : GameModule
    {
        /// <summary>Opens the scene that holds the level selector.</summary>
        public static void StartLevelSelector()
        {
            Game.Instance.ActivateModule(SceneName.Menu);
        }

        /// <summary>True when the player's immigrant content still has to be prepared, in which case
        /// the level selector is not started yet.</summary>
        public static bool PrepareImmigrantContent(Player player)
        {
            return false;
        }

        /// <summary>Reads the level list if it is not read yet.</summary>
        protected virtual void Start()
        {
            if (GameLevels.Instance == null)
            {
                GameLevels.CreateInstance();
            }
        }

        /// <summary>The level selector's cheat is its level cheat.</summary>
        public override void ProcessModuleCheat()
        {
            ProcessLevelCheat();
        }

        /// <summary>Starts the next level without choosing.</summary>
        protected internal virtual void ProcessLevelCheat()
        {
            StartNextLevel();
        }

        /// <summary>
        /// Starts the first level of the player's level queue; an empty queue is filled with the
        /// level list in order first.
        /// </summary>
        public void StartNextLevel()
        {
            PlayerProgress progress = PlayerHandler.CurrentPlayer.progress;
            List<string> queue = progress.GetSetting(ProgressID.levelQueue, new List<string>());
            if (queue.Count == 0)
            {
                queue.AddRange(GameLevels.Instance.levels.Select(l => l.FullName));
            }
            string levelName = queue[0];
            queue.RemoveAt(0);
            progress.SetSetting(ProgressID.levelQueue, queue);
            GameHandler.Instance.StartLevel(GameLevels.Instance.levels.First(l => l.FullName == levelName));
        }
    }
}
