/*
 * Decides which cards are offered: CardsMap keeps a card if its category is available, all its
 * features are available, and its ID isn't blacklisted.
 */
using System.Collections.Generic;
using QuateVia.player;

namespace QuateVia.game
{
    /// <summary>Which cards the game offers.</summary>
    public class CardSettings
    {
        public readonly HashSet<int> blacklistedCardIDs = new HashSet<int>();
        /// <summary>
        /// ~0 sets every bit, so everything is available by default.
        /// </summary>
        public CardCategory availableCardCategories = (CardCategory)~0;
        public CardFeature availableCardFeatures = (CardFeature)~0;

        public void BlacklistCardIDs(int[] cardIDs)
        {
            blacklistedCardIDs.UnionWith(cardIDs);
        }
    }
}
