using System.Collections.Generic;
using System.Linq;
using QuateVia.game;
using QuateVia.ingame;
using QuateVia.levelchooser;
using QuateVia.levels;
using QuateVia.player;

namespace QuateVia.levelselector
{
    /// <summary>
    /// Base of the level selector modules, which live in the Menu scene: opens the selector and
    /// starts the player's next level.
    /// </summary>
    public abstract class BaseLevelSelector : GameModule
    {
        /// <summary>Opens the level selector.</summary>
        public static void StartLevelSelector()
        {
            Game.Instance.ActivateModule(SceneName.Menu);
        }

        /// <summary>
        /// Readies the immigrants' content (a profile choosing with EkapeliMaahanmuuttajaLevelChooser)
        /// for the player: a player with no level queue yet gets the practice stream's levels
        /// queued, in the order of the level list. Returns true when it has opened another module
        /// instead of the level selector, which readying the content never needs.
        /// </summary>
        public static bool PrepareImmigrantContent(Player player)
        {
            var chooser = GameSettings.levelSelection?.levelChooser as EkapeliMaahanmuuttajaLevelChooser;
            if (chooser == null || player.progress.GetSetting<List<string>>(ProgressID.levelQueue) != null) return false;
            if (GameLevels.Instance == null) GameLevels.CreateInstance();
            player.progress.SetSetting(ProgressID.levelQueue,
                GameLevels.Instance.levels.Select(l => l.FullName).Where(n => n.StartsWith(chooser.practiceStream + ":")).ToList());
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

        /// <summary>The selector's developer cheat for levels.</summary>
        protected internal abstract void ProcessLevelCheat();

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
