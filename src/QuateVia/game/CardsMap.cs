using System;
using System.Collections.Generic;
using System.Linq;
using QuateVia.player;
using UnityEngine;

namespace QuateVia.game
{
    /// <summary>
    /// The game's cards, listed in Resources/cards/cards ("prefabID;category" a line); a card's
    /// prefab is Resources/Cards/&lt;prefabID&gt;. No list means no cards.
    /// </summary>
    public class CardsMap
    {
        static CardsMap instance;

        readonly List<CardInfo> cards = new List<CardInfo>();

        public static CardsMap Instance
        {
            get { return instance ?? (instance = new CardsMap()); }
        }

        CardsMap()
        {
            TextAsset list = Resources.Load<TextAsset>("cards/cards");
            if (list == null) return;
            foreach (string line in list.text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                string[] fields = line.Split(';');
                cards.Add(new CardInfo { prefabID = int.Parse(fields[0]), cardCategory = (CardCategory)Enum.Parse(typeof(CardCategory), fields[1]) });
            }
        }

        /// <summary>Fills the list with the cards the game offers: of its categories, not blacklisted.</summary>
        public void GetFilteredCardInfoList(ref List<CardInfo> list)
        {
            CardSettings settings = GameSettings.cardSettings;
            list = cards.Where(c => (settings.availableCardCategories & c.cardCategory) != 0 && !settings.blacklistedCardIDs.Contains(c.prefabID)).ToList();
        }

        public Card GetCard(CardInfo card)
        {
            GameObject prefab = Resources.Load<GameObject>("Cards/" + card.prefabID);
            return prefab != null ? prefab.GetComponent<Card>() : null;
        }
    }
}
