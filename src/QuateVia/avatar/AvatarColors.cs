using QuateVia.game;
using UnityEngine;

namespace QuateVia.avatar
{
    /// <summary>The avatar colours by prefab ID, from the colours map; the defaults come first in their lists.</summary>
    public static class AvatarColors
    {
        public static readonly int[] DEFAULT_HAIR_COLOR_IDS = { 1, 2, 3 };
        public static readonly int[] DEFAULT_CLOTHES_COLOR_IDS = { 4, 5, 6 };

        /// <summary>The colour of the ID; an unknown ID (e.g. 0, unset) gives the fallback's.</summary>
        public static ColorUnlock GetColorUnlock(int id, int fallbackId)
        {
            if (!ColorsMap.Instance.ColorExists(id)) id = fallbackId;
            return new ColorUnlock { prefabID = id, color = ColorsMap.Instance.GetColor(id) };
        }

        public static Color GetColor(int id, int fallbackId)
        {
            return GetColorUnlock(id, fallbackId).color;
        }
    }
}
