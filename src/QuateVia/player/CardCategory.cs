using System;

namespace QuateVia.player
{
    /// <summary>The categories of cards.</summary>
    [Flags]
    public enum CardCategory
    {
        Symbol = 1,
        SymbolPL = 2,
        WEARABLE = 4
    }
}
