using System.Collections.Generic;
using System.Linq;
using QuateVia.game;
using QuateVia.levelchooser;
using QuateVia.levels;
using QuateVia.player;

namespace QuateVia.levelselector
{
    /// <summary>
    /// Base of the level selector modules, which live in the Menu scene.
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
            var chooser = GameSettings.levelSelection.levelChooser as EkapeliMaahanmuuttajaLevelChooser;
            if (chooser == null || player.progress.GetSetting<List<string>>(ProgressID.levelQueue) != null) return false;
            if (GameLevels.Instance == null) GameLevels.CreateInstance();
            player.progress.SetSetting(ProgressID.levelQueue,
                GameLevels.Instance.levels.Select(l => l.FullName).Where(n => n.StartsWith(chooser.practiceStream + ":")).ToList());
            return false;
        }
    }
}
