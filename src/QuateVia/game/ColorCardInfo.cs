using QuateVia.player;
using UnityEngine;

namespace QuateVia.game
{
    /// <summary>An avatar colour that a card unlocks.</summary>
    public struct ColorCardInfo
    {
        /// <summary>Stands for "no colour" (prefabID 0).</summary>
        public static readonly ColorCardInfo defaultCard = new ColorCardInfo();

        public int prefabID;
        public string name;
        public Color color;
        /// <summary>The colour can come out of a treasure chest.</summary>
        public bool rewardColor;
        public int price;

        /// <summary>The colour as a wearable card that unlocks it.</summary>
        public CardInfo ToCardInfo()
        {
            return new CardInfo { prefabID = prefabID, name = name, price = price, cardCategory = CardCategory.WEARABLE, features = CardFeature.AvatarColorUnlock };
        }
    }
}
