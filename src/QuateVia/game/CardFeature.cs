using System;

namespace QuateVia.game
{
    /// <summary>Features a card can have.</summary>
    [Flags]
    public enum CardFeature
    {
    }
}
