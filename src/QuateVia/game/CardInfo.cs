using QuateVia.player;

namespace QuateVia.game
{
    /// <summary>A card as the card list gives it: its ID (that of its prefab) and its category.</summary>
    public class CardInfo
    {
        public int prefabID;
        public CardCategory cardCategory;
    }
}
