using System.Collections.Generic;

namespace QuateVia.ingame
{
    /// <summary>
    /// Runs the modules of a play session one after another.
    /// </summary>
    public class GameHandler
    {
        public static GameHandler Instance { get; } = new GameHandler();

        /// <summary>The modules to run next, in order.</summary>
        public readonly Queue<SceneName> moduleQueue = new Queue<SceneName>();

        /// <summary>Starts the next queued module, or returns to the level selector.</summary>
        public void StartNextModule()
        {
            Game.Instance.ActivateModule(moduleQueue.Count > 0 ? moduleQueue.Dequeue() : SceneName.Menu);
        }
    }
}
