using System;
using System.Collections.Generic;
using QuateVia.game;
using QuateVia.levels;
using QuateVia.player;

namespace QuateVia.ingame
{
    /// <summary>
    /// Runs the modules of a play session one after another: a level's game module, then the
    /// fireworks reward when the game's settings show it, then the level selector.
    /// </summary>
    public class GameHandler
    {
        public static GameHandler Instance { get; } = new GameHandler();

        /// <summary>The modules to run next, in order.</summary>
        public readonly Queue<SceneName> moduleQueue = new Queue<SceneName>();

        /// <summary>The level being played; null when none was started (a game scene run on its own).</summary>
        public GameLevel CurrentLevel { get; private set; }

        private LastFinishedLevelInfo lastFinishedLevelInfo;

        /// <summary>Queues the level's game module and the reward after it, and starts the module.</summary>
        public void StartLevel(GameLevel level)
        {
            CurrentLevel = level;
            moduleQueue.Clear();
            moduleQueue.Enqueue((SceneName)Enum.Parse(typeof(SceneName), level.settings.moduleSettings.gameModule.ToString()));
            if (GameSettings.rewardSettings.showFireworksReward) moduleQueue.Enqueue(SceneName.FireworksReward);
            StartNextModule();
        }

        /// <summary>Counts a pass in the player's played levels and keeps the finished level's
        /// result for the level selector.</summary>
        public void LevelFinished(GameLevel level, LevelResultStats result)
        {
            if (result.levelPassed) PlayerHandler.CurrentPlayer.playedLevels.LevelPassed(level.FullName);
            lastFinishedLevelInfo = new LastFinishedLevelInfo { level = level, result = result };
            CurrentLevel = null;
        }

        /// <summary>The last finished level's info, once; null when none is waiting.</summary>
        public LastFinishedLevelInfo UseLastFinishedLevelInfo()
        {
            LastFinishedLevelInfo info = lastFinishedLevelInfo;
            lastFinishedLevelInfo = null;
            return info;
        }

        /// <summary>Starts the next queued module, or returns to the level selector.</summary>
        public void StartNextModule()
        {
            Game.Instance.ActivateModule(moduleQueue.Count > 0 ? moduleQueue.Dequeue() : SceneName.Menu);
        }
    }
}
