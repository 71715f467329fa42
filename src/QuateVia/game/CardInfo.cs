using QuateVia.player;

namespace QuateVia.game
{
    /// <summary>
    /// A card as listed in the cards map: a value, so a shop can change its price or lock it in its
    /// own copy.
    /// </summary>
    public struct CardInfo
    {
        /// <summary>Stands for "no card" (prefabID 0).</summary>
        public static readonly CardInfo defaultCard = new CardInfo();

        public int prefabID;
        public string name;
        public CardCategory cardCategory;
        public CardFeature features;
        public int price;
        /// <summary>Beyond the player's shop progress: shown but not for sale.</summary>
        public bool locked;

        /// <summary>Power-ups and map cards are used up; everything else is kept for good.</summary>
        public bool IsPermanent()
        {
            return cardCategory != CardCategory.INVENTORY && cardCategory != CardCategory.MAP;
        }
    }
}
