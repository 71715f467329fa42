using System.Collections.Generic;
using TMPro;

namespace QuateVia.ingame
{
    /// <summary>
    /// Gives the items' texts one size, so no item stands out.
    /// </summary>
    public static class ItemTextResizer
    {
        /// <summary>Sets every text to the smallest font size among them.</summary>
        public static void NormalizeTextSize(List<TMP_Text> texts)
        {
            float size = float.MaxValue;
            foreach (TMP_Text text in texts) size = System.Math.Min(size, text.fontSize);
            foreach (TMP_Text text in texts) text.fontSize = size;
        }
    }
}
