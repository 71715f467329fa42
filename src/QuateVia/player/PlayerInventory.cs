using System.Collections.Generic;
using ProtoBuf;
using QuateVia.game;

namespace QuateVia.player
{
    /// <summary>The cards a player owns, by card ID; kept in the player's progress.</summary>
    [ProtoContract]
    public class PlayerInventory
    {
        [ProtoMember(1)]
        List<int> cardIDs = new List<int>();

        public void AddCard(CardInfo card)
        {
            cardIDs.Add(card.prefabID);
        }
    }
}
