using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using QuateVia.game;

namespace QuateVia.player
{
    /// <summary>
    /// The cards a player holds, kept in the player's progress (ProgressID.playerInventory): one
    /// entry per card, so cards that are used up can be held more than once.
    /// </summary>
    [ProtoContract]
    public class PlayerInventory
    {
        [ProtoMember(1)]
        public List<int> cardPrefabIDs = new List<int>();

        /// <summary>Adds the card; a permanent card already held is not added again unless
        /// allowDuplicate. True when the inventory changed.</summary>
        public bool AddCard(Card card, bool allowDuplicate)
        {
            return Add(card.prefabID, card.IsPermanent && !allowDuplicate);
        }

        public bool AddCard(CardInfo card)
        {
            return Add(card.prefabID, card.IsPermanent());
        }

        bool Add(int prefabID, bool once)
        {
            if (once && cardPrefabIDs.Contains(prefabID)) return false;
            cardPrefabIDs.Add(prefabID);
            return true;
        }

        /// <summary>A copy of the held cards' IDs, each once when distinct.</summary>
        public List<int> GetCardPrefabIDsList(bool distinct)
        {
            return distinct ? cardPrefabIDs.Distinct().ToList() : new List<int>(cardPrefabIDs);
        }
    }
}
