using System.Collections.Generic;
using QuateVia.player;
using UnityEngine;

namespace QuateVia.avatar
{
    /// <summary>An avatar's look: gender, colours and equipped item IDs, with events on change.</summary>
    public interface IAvatarCustomization
    {
        Gender Gender { get; set; }
        Color SkinColor { get; set; }
        Color HairColor { get; }
        Color ClothesColor { get; }
        Color PantsColor { get; }
        /// <summary>The equipped item IDs, or null when none were ever equipped.</summary>
        List<int> EquippedItems { get; }

        event BaseAvatar.AvatarChangedListener genderChangedListener;
        event BaseAvatar.AvatarChangedListener colorChangedListener;
    }
}
