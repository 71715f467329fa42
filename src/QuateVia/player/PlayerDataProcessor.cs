using System.Collections.Generic;

namespace QuateVia.player
{
    /// <summary>
    /// Holds the listeners that follow players' data: statistics, alerts, knowledge and graphs.
    /// </summary>
    public class PlayerDataProcessor
    {
        public readonly List<IPlayerDataListener> listeners = new List<IPlayerDataListener>();
        /// <summary>The listeners that are cleared before the data is reloaded.</summary>
        public readonly List<IPlayerDataListener> clearedOnReload = new List<IPlayerDataListener>();

        public void AddListener(IPlayerDataListener listener, bool clearOnReload)
        {
            listeners.Add(listener);
            if (clearOnReload) clearedOnReload.Add(listener);
        }
    }
}
