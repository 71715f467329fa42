using UnityEngine;

namespace QuateVia.avatar
{
    /// <summary>A colour the avatar can wear, known by its colour card's prefab ID.</summary>
    public class ColorUnlock
    {
        public int prefabID;
        public Color color;
    }
}
