using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuateVia.avatar.items;
using QuateVia.player;
using UnityEngine;

namespace QuateVia.game
{
    /// <summary>
    /// The game's cards, read once from Resources/cards/cards.txt: one card a line,
    /// "prefabID;name;category;features;price" (features comma-separated, "0" for none); blank
    /// lines and lines starting with '#' are skipped. Card objects are made from these entries.
    /// </summary>
    public class CardsMap
    {
        const string CardsFile = "cards/cards";

        static CardsMap instance;

        readonly Dictionary<int, CardInfo> cards = new Dictionary<int, CardInfo>();

        public static CardsMap Instance
        {
            get { return instance ?? (instance = new CardsMap()); }
        }

        CardsMap()
        {
            foreach (string[] f in ResourceList.Instance.GetDataLines(CardsFile))
            {
                var card = new CardInfo
                {
                    prefabID = int.Parse(f[0]),
                    name = f[1].Trim(),
                    cardCategory = (CardCategory)Enum.Parse(typeof(CardCategory), f[2]),
                    features = (CardFeature)Enum.Parse(typeof(CardFeature), f[3]),
                    price = int.Parse(f[4])
                };
                cards[card.prefabID] = card;
            }
        }

        public static bool CheckIDExists(int prefabID)
        {
            return Instance.cards.ContainsKey(prefabID);
        }

        /// <summary>The cards the running game offers: its categories and features, less its blacklist.</summary>
        public void GetFilteredCardInfoList(ref List<CardInfo> list)
        {
            CardSettings settings = GameSettings.cardSettings;
            list = cards.Values.Where(c => (c.cardCategory & settings.availableCardCategories) != 0
                && (c.features & ~settings.availableCardFeatures) == 0
                && !settings.blacklistedCardIDs.Contains(c.prefabID)).ToList();
        }

        public Card GetCard(int prefabID)
        {
            return GetCard(cards[prefabID]);
        }

        public Card GetCard(CardInfo info)
        {
            return CreateCard(info, null);
        }

        /// <summary>Hands the card to loaded on the next frame, as an asynchronous load would.</summary>
        public IEnumerator GetCardAsync(CardInfo info, Action<Card> loaded)
        {
            yield return null;
            loaded(GetCard(info));
        }

        /// <summary>A card object for the entry, hidden from the hierarchy like the game's other card instances.</summary>
        internal static Card CreateCard(CardInfo info, Transform parent)
        {
            var go = new GameObject(info.name) { hideFlags = HideFlags.HideInHierarchy };
            go.transform.SetParent(parent, false);
            Card card = go.AddComponent<Card>();
            // A wearable card gives its avatar items; their models are art and not here.
            if (info.cardCategory == CardCategory.WEARABLE) go.AddComponent<WearableItemCard>();
            card.info = info;
            card.picture = Resources.Load<Sprite>("cards/" + info.name);
            return card;
        }
    }
}
