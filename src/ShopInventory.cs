using System;
using System.Collections.Generic;
using System.Linq;
using QuateVia.game;
using QuateVia.player;
using UnityEngine;

/// <summary>
/// A shop's stock prefab: the card categories and features it sells. Categories ALL with features
/// All make a simple shop that sells every card. Each shop's progress and the stock it has put on
/// sale are kept per shop name in the current player's progress.
/// </summary>
public class ShopInventory : MonoBehaviour
{
    /// <summary>Open cards before locked ones, then cheapest first, then by name.</summary>
    public static readonly Comparison<CardInfo> CARD_COMPARER = (a, b) =>
        a.locked != b.locked ? a.locked.CompareTo(b.locked) : a.price != b.price ? a.price.CompareTo(b.price) : string.CompareOrdinal(a.name, b.name);

    public CardCategory categories = CardCategory.ALL;
    public CardFeature features = CardFeature.All;

    /// <summary>The game's cards and the avatar colours this shop sells, in no order.</summary>
    public IEnumerable<CardInfo> FilteredNonSortedCards
    {
        get
        {
            List<CardInfo> cards = null;
            CardsMap.Instance.GetFilteredCardInfoList(ref cards);
            return cards.Concat(ColorsMap.Instance.GetColors().Select(c => c.ToCardInfo()))
                .Where(c => (c.cardCategory & categories) != 0 && (features == CardFeature.All || (c.features & features) != 0));
        }
    }

    /// <summary>A new list of the cards sold, sorted by CARD_COMPARER.</summary>
    public List<CardInfo> FilteredCards
    {
        get
        {
            List<CardInfo> cards = FilteredNonSortedCards.ToList();
            cards.Sort(CARD_COMPARER);
            return cards;
        }
    }

    static PlayerProgress Progress
    {
        get { return PlayerHandler.CurrentPlayer.progress; }
    }

    public static int GetShopProgress(string shopName)
    {
        return Progress.GetFromDictionary(ProgressID.shopProgressData, shopName, 0);
    }

    /// <summary>The IDs the shop has put on sale so far (a new list when none).</summary>
    public static List<int> GetShopAvailableInventory(string shopName)
    {
        return Progress.GetFromDictionary<string, List<int>>(ProgressID.ShopAvailableInventories, shopName) ?? new List<int>();
    }

    public static void StoreShopAvailableInventory(string shopName, List<int> cardIDs)
    {
        Progress.PutToDictionary(ProgressID.ShopAvailableInventories, shopName, cardIDs);
    }
}
