using UnityEngine;

namespace QuateVia.levelselector.map
{
    /// <summary>A level of the map: its path and its level spots.</summary>
    public class MapLevel : MonoBehaviour
    {
        public FadeGroup pathCreator;
        public FadeGroup levels;
    }
}
