using UnityEngine;

namespace QuateVia.levelselector.map
{
    /// <summary>Holds the map's levels as MapLevel children, the newest last.</summary>
    public class LevelCreator : MonoBehaviour
    {
        public MapLevel LastLevel
        {
            get
            {
                MapLevel[] levels = GetComponentsInChildren<MapLevel>();
                return levels.Length > 0 ? levels[levels.Length - 1] : null;
            }
        }
    }
}
