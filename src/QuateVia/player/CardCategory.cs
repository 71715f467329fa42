using System;

namespace QuateVia.player
{
    /// <summary>The categories of cards.</summary>
    [Flags]
    public enum CardCategory
    {
        Symbol = 1,
        SymbolPL = 2,
        /// <summary>Items the avatar wears, and avatar colours.</summary>
        WEARABLE = 4,
        /// <summary>Power-ups kept in the inventory until used.</summary>
        INVENTORY = 8,
        /// <summary>Cards used on the map.</summary>
        MAP = 16,
        ALL = Symbol | SymbolPL | WEARABLE | INVENTORY | MAP
    }
}
