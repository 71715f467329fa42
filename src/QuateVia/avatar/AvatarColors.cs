using System.Collections.Generic;
using UnityEngine;

namespace QuateVia.avatar
{
    /// <summary>The avatar colours by prefab ID; the defaults come first in their lists.</summary>
    public static class AvatarColors
    {
        public static readonly int[] DEFAULT_HAIR_COLOR_IDS = { 1, 2, 3 };
        public static readonly int[] DEFAULT_CLOTHES_COLOR_IDS = { 4, 5, 6 };

        static readonly Dictionary<int, ColorUnlock> colors = new Dictionary<int, ColorUnlock>();

        static AvatarColors()
        {
            Add(1, new Color32(49, 25, 0, 255));
            Add(2, new Color32(230, 190, 90, 255));
            Add(3, new Color32(20, 20, 20, 255));
            Add(4, Color.blue);
            Add(5, Color.red);
            Add(6, Color.green);
        }

        static void Add(int id, Color color)
        {
            colors[id] = new ColorUnlock { prefabID = id, color = color };
        }

        /// <summary>The colour of the ID; an unknown ID (e.g. 0, unset) gives the fallback's.</summary>
        public static ColorUnlock GetColorUnlock(int id, int fallbackId)
        {
            return colors.TryGetValue(id, out ColorUnlock unlock) ? unlock : colors[fallbackId];
        }

        public static Color GetColor(int id, int fallbackId)
        {
            return GetColorUnlock(id, fallbackId).color;
        }
    }
}
