using System;

namespace QuateVia.game
{
    /// <summary>Features a card can have.</summary>
    [Flags]
    public enum CardFeature
    {
        /// <summary>The card unlocks an avatar colour.</summary>
        AvatarColorUnlock = 1,
        /// <summary>The item can be worn in the avatar's colours.</summary>
        Colorable = 2,
        /// <summary>The card can come out of a treasure chest.</summary>
        PossibleReward = 4,
        All = AvatarColorUnlock | Colorable | PossibleReward
    }
}
