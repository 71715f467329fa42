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
    /// "prefabID;name;category;features;price" (features comma-separated, "0" for none), and for a
    /// wearable card ";itemID;slot", the item it gives; blank lines and lines starting with '#' are
    /// skipped. Card objects are made from these entries.
    /// </summary>
    public class CardsMap
    {
        const string CardsFile = "cards/cards";

        static CardsMap instance;

        readonly Dictionary<int, CardInfo> cards = new Dictionary<int, CardInfo>();
        /// <summary>The item each wearable card gives, by the card's prefab ID.</summary>
        readonly Dictionary<int, (int itemID, AvatarSlot slot)> items = new Dictionary<int, (int, AvatarSlot)>();
        /// <summary>The card objects GetCard has made, by prefab ID, and the inactive object that keeps them.</summary>
        readonly Dictionary<int, Card> loaded = new Dictionary<int, Card>();
        Transform holder;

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
                if (f.Length > 6) items[card.prefabID] = (int.Parse(f[5]), (AvatarSlot)Enum.Parse(typeof(AvatarSlot), f[6]));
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

        /// <summary>
        /// The card's one object, holding its entry in the map: made on the first call and kept
        /// inactive across scenes, out of the scene's way, as a loaded card prefab would be.
        /// </summary>
        public Card GetCard(CardInfo info)
        {
            if (holder == null)
            {
                holder = new GameObject("Cards").transform;
                holder.gameObject.SetActive(false);
                UnityEngine.Object.DontDestroyOnLoad(holder.gameObject);
            }
            if (!loaded.TryGetValue(info.prefabID, out Card card) || card == null)
                loaded[info.prefabID] = card = CreateCard(cards[info.prefabID], holder);
            return card;
        }

        /// <summary>The definition of the item a wearable card gives, or null when no card gives it.</summary>
        public WearableItem GetItemDefinition(int itemID)
        {
            int cardID = items.FirstOrDefault(i => i.Value.itemID == itemID).Key;
            return cardID != 0 ? GetCard(cardID).GetComponent<WearableItemCard>().itemDefinitions[0] : null;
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
            // A wearable card gives its avatar item; the item's model is art and not here.
            if (info.cardCategory == CardCategory.WEARABLE)
            {
                WearableItemCard wearable = go.AddComponent<WearableItemCard>();
                if (Instance.items.TryGetValue(info.prefabID, out var entry))
                {
                    WearableItem item = new GameObject(info.name + "Item").AddComponent<WearableItem>();
                    item.itemID = entry.itemID;
                    item.slot = entry.slot;
                    item.transform.SetParent(go.transform, false);
                    wearable.itemDefinitions.Add(item);
                }
            }
            card.info = info;
            card.picture = Resources.Load<Sprite>("cards/" + info.name);
            return card;
        }
    }
}
