using System.Collections;
using System.Collections.Generic;
using QuateVia.player;
using QuateVia.game;
using QuateVia.avatar.items;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the shop grid from inventoryPrefab. Reload picks the cards synchronously, then creates
/// and fills the card objects over several frames.
/// </summary>
public class ShopContents : MonoBehaviour
{
    [SerializeField] private ShopCard m_cardPrefab;     //The shopCard prefab that we dublicate
    [SerializeField] private GameObject loadingAnim;    //The animation that plays when shop items has not yet been loaded

    [System.NonSerialized] public ShopInventory inventoryPrefab;

    public List<ShopCard> currentCards { get; private set; } = new List<ShopCard>();   //Reference to the generated items in shop
    public AvatarSyncWithScrollBar avatarSync;

    private HashRandom random;

    public delegate void ShopCardsChangedDelegate(List<ShopCard> cards);
    public event ShopCardsChangedDelegate ShopCardsChangedListeners;

    public delegate void ShopCardClickedDelegate(ShopCard card);
    public event ShopCardClickedDelegate ShopCardClickedListeners;

    List<int> newlyAddedCardIDs = new List<int>();

    public string InventoryPrefabName
    {
        get
        {
            return inventoryPrefab != null ? inventoryPrefab.name : string.Empty;
        }
    }


    private void Awake()
    {
        // Price tags follow the coin count. The matching unsubscribe in OnDestroy keeps a
        // destroyed shop from being called.
        QuateVia.player.PlayerHandler.CurrentPlayer.progress.CoinCountChangeListener += CoinsChanged;
    }
    private void OnDestroy()
    {
        QuateVia.player.PlayerHandler.CurrentPlayer.progress.CoinCountChangeListener -= CoinsChanged;
    }
    private void CoinsChanged(int amount)
    {
        ColorizePriceTags();
    }
    public void Reload()
    {
        List<CardInfo> cards = GetInventoryCards();
        StartCoroutine(GenerateInventoryCardObjects(cards));
    }
    private List<CardInfo> GetInventoryCards()
    {
        //Simple non-dynamic shop: add all cards as instructed in the inventory prefab
        if (inventoryPrefab.categories == CardCategory.ALL && inventoryPrefab.features == CardFeature.All)
        {
            // Simple path: no stock progression, no locking and no sorting. Prices are still
            // scaled.
            var cards = inventoryPrefab.FilteredCards;
            ConvertCardPrices(cards);
            return cards;
        }

        //Do the dynamic shop choose-which-cards-to-be-shown-stuff

        var shopCards = new List<CardInfo>(inventoryPrefab.FilteredNonSortedCards);
        // Result list. It stays empty when progressType is none of the handled types.
        List<CardInfo> ownShopCardInfo = new List<CardInfo>();

        newlyAddedCardIDs.Clear();

        if (QuateVia.game.GameSettings.shopSettings.progressType == QuateVia.game.ShopSettings.ProgressType.Dynamic)
        {
            string shopFile = InventoryPrefabName;
            // Clamped to at least 1, so the stock target below is at least 3.
            int shopProgress = Mathf.Max(1, ShopInventory.GetShopProgress(shopFile));

            // The generator is keyed by player ID, shop-name hash and shop progress. An existing
            // instance is re-keyed with the last two.
            int prefabHash = shopFile.GetHashCode();
            if (random == null)
                random = new HashRandom((int)QuateVia.player.PlayerHandler.CurrentPlayer.playerID, prefabHash, shopProgress);
            else
                random.Reset(prefabHash, shopProgress);

            // Sorted by unscaled price, cheapest first. The picks below rely on cheap cards at the
            // front and expensive ones at the back of each category.
            shopCards.Sort((c1, c2) => { return c1.price.CompareTo(c2.price); });

            //Convert prices
            ConvertCardPrices(shopCards);

            int totalShopCards = shopCards.Count;
            // The stock grows with progress, e.g. progress 1 gives 3 cards and progress 4 gives 6.
            int targetSellableCardsCount = 2 + shopProgress;

            // The persisted list of IDs already put on sale. New picks are appended and it is
            // stored back below.
            List<int> sellableCardIDs = ShopInventory.GetShopAvailableInventory(shopFile);
            List<int> validSellableCards = new List<int>(sellableCardIDs.Count);

            //Find out how many shop cards are valid for sale
            foreach (int id in sellableCardIDs)
            {
                // IDs that are no longer a colour or a card do not count as stock, but they stay
                // in the stored list.
                if (QuateVia.game.ColorsMap.Instance.ColorExists(id) || QuateVia.game.CardsMap.CheckIDExists(id))
                {
                    validSellableCards.Add(id);
                }
            }

            //Filter out cards we have alread
            PlayerInventory inventory = QuateVia.player.PlayerHandler.CurrentPlayer.progress.GetSetting<PlayerInventory>(ProgressID.playerInventory, null);
            // With no saved inventory this is null and nothing counts as owned.
            List<int> ownCardIDs = inventory != null ? inventory.GetCardPrefabIDsList(false) : null;
            int ownStoredCardCount = 0;
            int initialSellableCount = validSellableCards.Count;
            foreach (int cardID in validSellableCards)
            {
                // Stored IDs that this shop's filter no longer yields are logged and skipped.
                int originalCardIndex = shopCards.FindIndex(c => c.prefabID == cardID);

                //Error case
                if (originalCardIndex < 0)
                {
                    Debug.LogWarning("Didn't find shop stored inventory card " + cardID + " from shops sellable cards!?");
                    continue;
                }

                CardInfo card = shopCards[originalCardIndex];

                // Owned permanent items are hidden, but they still count toward the stock size, so
                // buying one does not pull in a replacement.
                if (card.IsPermanent() && ownCardIDs != null && ownCardIDs.Contains(card.prefabID))
                {
                    ++ownStoredCardCount;
                    continue; //Player already has the card (owned, but stored in another shop category)
                }
                else
                {
                    AddCardUnlessExists(ownShopCardInfo, card);
                }
            }

            //Not enough sellable cards IDs
            if (targetSellableCardsCount > validSellableCards.Count && validSellableCards.Count < totalShopCards)
            {
                //Add new cards to sell

                CardCategory[] categories = System.Enum.GetValues(typeof(CardCategory)) as CardCategory[];

                //Make a list of all the items per category
                Dictionary<CardCategory, List<CardInfo>> cardCategories = new Dictionary<CardCategory, List<CardInfo>>();
                // One bucket per enum value, so the indexing below never misses a defined
                // category.
                foreach (CardCategory category in categories)
                {
                    cardCategories[category] = new List<CardInfo>();
                }

                // Candidates exclude stocked and owned permanent cards, and each bucket keeps
                // price order.
                foreach (CardInfo cardInfo in shopCards)
                {
                    if (validSellableCards.Contains(cardInfo.prefabID))
                        continue; //This exists in stock already

                    if (cardInfo.IsPermanent() && ownCardIDs != null && ownCardIDs.Contains(cardInfo.prefabID))
                        continue; //Player already has the card (owned, but stored in another shop category)

                    cardCategories[cardInfo.cardCategory].Add(cardInfo);
                }

                // Only non-empty categories take part in the rotation. If none do, the while loop
                // exits after one pass because cardsLeft is 0.
                List<CardCategory> nonEmptyCategories = new List<CardCategory>();
                foreach (CardCategory category in categories)
                {
                    if (cardCategories[category].Count > 0)
                        nonEmptyCategories.Add(category);
                }



                int currentSellableCards = initialSellableCount;
                // The starting category shifts with progress. E.g. with 3 categories, progress 2
                // starts at the second one.
                int initialCategoryIndex = shopProgress - 1;
                while (currentSellableCards < targetSellableCardsCount)
                {
                    for (int i = 0; i < nonEmptyCategories.Count; i++)
                    {
                        if (currentSellableCards >= targetSellableCardsCount)
                            break;

                        CardCategory category = nonEmptyCategories[(i + initialCategoryIndex) % nonEmptyCategories.Count];
                        List<CardInfo> cards = cardCategories[category];
                        if (cards.Count <= 0)
                            continue;

                        // About 15% of picks come from the four most expensive cards of the
                        // bucket. The rest come from the cheapest 2*progress+1.
                        bool lastItem = random.Value() <= 0.15f;

                        int cardIndex = !lastItem ? random.Range(0, shopProgress * 2 + 1) : random.Range(cards.Count - 4, cards.Count);
                        // Clamp covers buckets shorter than the range, e.g. a bucket of 2 makes
                        // Count-4 negative, so the index becomes 0.
                        cardIndex = Mathf.Clamp(cardIndex, 0, cards.Count - 1);

                        CardInfo selectedCard = cards[cardIndex];
                        if (AddCardUnlessExists(ownShopCardInfo, selectedCard))
                        {
                            currentSellableCards++;
                            // Removal means no card is picked twice, and the buckets drain toward
                            // the cardsLeft exit.
                            cards.RemoveAt(cardIndex);

                            validSellableCards.Add(selectedCard.prefabID);
                            sellableCardIDs.Add(selectedCard.prefabID);

                            //Never mark clear progress -reveal as "new"
                            if (initialSellableCount > 0)
                            {
                                newlyAddedCardIDs.Add(selectedCard.prefabID);
                            }
                        }
                    }

                    //Prevent eternal loops somehow
                    int cardsLeft = 0;
                    // Stops once every bucket is empty, even if the target was not reached.
                    foreach (KeyValuePair<CardCategory, List<CardInfo>> pair in cardCategories)
                    {
                        cardsLeft += pair.Value.Count;
                    }
                    if (cardsLeft <= 0)
                        break;
                }

				if (QuateVia.Game.IsDebugBuild)
				{
                    Debug.Log(string.Format("{0}/{1} cards, shop progress {2}, new items needed: {3}, shop items: {4} (owned & hidden from shop: {5})",
                                            ownShopCardInfo.Count, totalShopCards, shopProgress, targetSellableCardsCount, validSellableCards.Count, ownStoredCardCount));
				}

				// Persist only when picks were added. validSellableCards grows only in the pick
				// loop.
				if (validSellableCards.Count != initialSellableCount)
                    ShopInventory.StoreShopAvailableInventory(shopFile, sellableCardIDs);//Store sellable card IDs:
            }

            //Reverse to give the new ones closer to top
            ownShopCardInfo.Reverse();

            if (QuateVia.game.GameSettings.shopSettings.showLockedItems)
            {
                for (int i = 0; i < shopCards.Count; i++)
                {
                    CardInfo card = shopCards[i];
                    // Already stocked cards are kept as they are, because the add skips their IDs.
                    // Every other shop card follows them as locked.
                    card.locked = true;
                    AddCardUnlessExists(ownShopCardInfo, card);
                }
            }
        }
        else if (QuateVia.game.GameSettings.shopSettings.progressType == QuateVia.game.ShopSettings.ProgressType.MagicNumber ||
      QuateVia.game.GameSettings.shopSettings.progressType == QuateVia.game.ShopSettings.ProgressType.PassedLevelCountPercentage)
        {
            shopCards.Sort((c1, c2) => { return c1.price.CompareTo(c2.price); });

            //Convert prices
            ConvertCardPrices(shopCards);

            float progress = 0.0f;
            if (QuateVia.game.GameSettings.shopSettings.progressType == QuateVia.game.ShopSettings.ProgressType.MagicNumber)
            {
                // A 0..1 completion value from the level list.
                progress = QuateVia.player.PlayerHandler.CurrentPlayer.playedLevels.GetPassedPercentage(QuateVia.levels.GameLevels.Instance);
            }
            else if (QuateVia.game.GameSettings.shopSettings.progressType == QuateVia.game.ShopSettings.ProgressType.PassedLevelCountPercentage)
            {
                // Times passed over the configured target, capped at 1.
                progress = Mathf.Min(1.0f, QuateVia.player.PlayerHandler.CurrentPlayer.playedLevels.GetTimesPassed() / QuateVia.game.GameSettings.shopSettings.passedLevelsTarget);
            }

            // Fraction of each category unlocked, e.g. progress 0.3 with dynamicLimit 0.6 gives
            // 0.5.
            float percentage = progress / QuateVia.game.GameSettings.shopSettings.dynamicLimit;

            int initialLength = shopCards.Count;

			if (QuateVia.Game.IsDebugBuild)
			{
                Debug.Log(string.Format("{0} cards, progress {1}, dynamic percentage {2}", initialLength, progress, percentage));
			}

            CardCategory[] categories = System.Enum.GetValues(typeof(CardCategory)) as CardCategory[];
            List<CardInfo> categoryCards = new List<CardInfo>();
            foreach(CardCategory category in categories)
            {
                categoryCards.Clear();
                for (int i = 0; i < initialLength; i++)
                {
                    CardInfo card = shopCards[i];
                    if (card.cardCategory != category)
                        continue;

                    categoryCards.Add(card);
                }

                int catLength = categoryCards.Count;
                if(catLength > 0)
                {
                    for (int i = 0; i < catLength; i++)
                    {
                        CardInfo card = categoryCards[i];

                        // The cheapest card of each category skips this test and keeps its own
                        // locked value. Skipping i == 0 also avoids dividing by zero for one-card
                        // categories.
                        if (i > 0)
                        {
                            // Rises with i, so once a card is locked every later card in the
                            // category is too. The break below depends on this. E.g. 5 cards at
                            // 0.5: 0.25 and 0.5 stay open, 0.75 and 1 lock.
                            float cardPercentage = (float)i / (catLength - 1);
                            card.locked = cardPercentage > percentage;
                        }

                        //If we're not showing the locked cards and this card is locked, don't display it at all
                        if (!QuateVia.game.GameSettings.shopSettings.showLockedItems && card.locked)
                            break;

                        AddCardUnlessExists(ownShopCardInfo, card);
                    }
                }
            }
            // Unlike the dynamic path, the final order comes from CARD_COMPARER.
            ownShopCardInfo.Sort(ShopInventory.CARD_COMPARER);
        }

        return ownShopCardInfo;
    }
    /// <summary>
    /// Returns false on a duplicate prefabID so callers can tell whether anything was added. Linear
    /// scan.
    /// </summary>
    private bool AddCardUnlessExists(List<CardInfo> cards, CardInfo card)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i].prefabID == card.prefabID)
                return false;
        }

        cards.Add(card);
        return true;
    }

    public static int ConvertCardPrice(int originalPrice)
    {
        // Rounds half away from zero and never goes below 1, e.g. 25 * 1.5 = 37.5 gives 38, and 1
        // * 0.2 gives 1.
        return Mathf.Max(1, (int)(System.Math.Round(originalPrice * QuateVia.game.GameSettings.shopSettings.shopPriceMultiplier, System.MidpointRounding.AwayFromZero)));
    }

    public static void ConvertCardPrices(List<CardInfo> cards)
    {
        for(int i=0; i<cards.Count; i++)
        {
            CardInfo c = cards[i];
            c.price = ConvertCardPrice(c.price);
            // Written back so the change reaches the list even when CardInfo is a value type.
            cards[i] = c;
        }
    }


    IEnumerator GenerateInventoryCardObjects(List<CardInfo> sellableCards)
    {
        loadingAnim.SetActive(true);
        // One frame so the loading animation shows before the heavy work.
        yield return null;

        if (currentCards == null)
        {
            currentCards = new List<ShopCard>();
        }

        //Collect player inventory card ids, if they have an inventory
        List<int> playerInventoryCardIds = null;
        PlayerInventory playerInventory = QuateVia.player.PlayerHandler.CurrentPlayer.progress.GetSetting<PlayerInventory>(QuateVia.player.ProgressID.playerInventory, null);
        if (playerInventory != null)
        {
            playerInventoryCardIds = playerInventory.GetCardPrefabIDsList(true);
        }


        //Remove all the old items
        currentCards.Clear();
        int currentChildCount = transform.childCount;
        for (int i = 0; i < currentChildCount; ++i)
        {
            // Destroy takes effect at frame end. The captured count keeps the loop to the old
            // children only.
            Destroy(transform.GetChild(i).gameObject);
        }

        //Generate new cards
        //Instantiate all prefab objects first since the layouts have been disabled
        //to prevent animation (move of the gameObject in the scene), which can happen
        //when a new container is filled in during the process later in the coroutine. +over scroll layout updates
        for (int i = 0; i < sellableCards.Count; ++i)
        {
            CardInfo card = sellableCards[i];

            // Removing skipped cards keeps sellableCards[i] aligned with currentCards[i] in the
            // fill loop below. i-- revisits the index after RemoveAt.
            if (card.IsPermanent() && playerInventoryCardIds != null && playerInventoryCardIds.Contains(card.prefabID))
            {
                //Remove card permarently:
                sellableCards.RemoveAt(i--);

                //Power ups are available until used, don't remove the card

                //If we decide to clean up unused powerups from previous shop inventories the code would get a bit more complicated:
                //IE. we don't know if the card has been removed or is hidden from the shop right now, so for the sake of sanity
                //just leave all the consumable powerups in shops to be sold repeatedly.
            }
            else
            {
                ShopCard shopCardObject = Instantiate(m_cardPrefab);
                currentCards.Add(shopCardObject);
                shopCardObject.transform.SetParent(transform, false);
                shopCardObject.transform.localScale = Vector3.one;
            }
        }

        //Wait for the next frame so that the objects have one frame to initialize - AwakeTime
        yield return null;

        //Available skins can be get more easily in avatar colors, and they need to be set to the shop instantiated card later
        avatarSync.Init();

        //Generate cards using objects (most changes apply right away, resources need to be loaded async, card parts will follow on the next frame)
        for (int i = 0; i < currentCards.Count; ++i)
        {
            ShopCard shopCardObject = currentCards[i];
            // Valid only because of the removal above. Both lists hold the same cards in the same
            // order.
            CardInfo sellableCard = sellableCards[i];


            bool isSkin = (sellableCard.features & CardFeature.AvatarColorUnlock) == CardFeature.AvatarColorUnlock;
            if (isSkin)
            {
                // Skins come from ColorsMap synchronously. Other cards load through CardsMap
                // asynchronously.
                Card card = QuateVia.game.ColorsMap.Instance.CreateCardInstance(sellableCard);
                SetCard(sellableCard, card, shopCardObject);

                yield return null; // Wait for a frame before yielding the next object
            }
            else
            {
                yield return QuateVia.game.CardsMap.Instance.GetCardAsync(sellableCard, (Card card) =>
                {
                    // Unity's null check is true for a destroyed component, so a late load does
                    // not touch a screen that is gone.
                    if (this != null)
                    {
                        SetCard(sellableCard, card, shopCardObject);
                    }
                });
            }

            // Listeners hear after every card, and once more after the loop, which also covers an
            // empty shop.
            if (ShopCardsChangedListeners != null)
                ShopCardsChangedListeners(currentCards);
        }


        if (ShopCardsChangedListeners != null)
            ShopCardsChangedListeners(currentCards);


        //Turn off the loading indicator
        loadingAnim.SetActive(false);

        //Reset layouts to update to new position/size. Disable first, wait 1 frame, then enable -> layouts
        //have a 1 frame lag after setting new item prefabs and size changes
        yield return StartCoroutine(SetLayoutsEnabled(false));
        yield return StartCoroutine(SetLayoutsEnabled(true));
    }


    private void SetCard(CardInfo sellableCard, Card card, ShopCard shopCardObject)
    {
        try
        {
            // Parent and scale are set again on the object being filled.
            shopCardObject.transform.SetParent(transform, false);
            shopCardObject.transform.localScale = Vector3.one;

            shopCardObject.Card = card;
            shopCardObject.name = sellableCard.name;
            shopCardObject.Price = sellableCard.price;
            shopCardObject.Colorable = (sellableCard.features & CardFeature.Colorable) != 0;
            shopCardObject.SoldOut = false;
            // A snapshot of current coins. Later changes go through ColorizePriceTags.
            shopCardObject.TooExpensive = QuateVia.player.PlayerHandler.CurrentPlayer.progress.CoinCount < shopCardObject.Price;
            shopCardObject.Locked = sellableCard.locked;
            shopCardObject.IsNewItem = newlyAddedCardIDs.Contains(sellableCard.prefabID);

            TestRobotClickable robotClickable = shopCardObject.gameObject.AddOrGetComponent<TestRobotClickable>();
            // Click probability is split evenly over all cards. The list is complete before any
            // card is filled.
            robotClickable.ClickProbability = 1.0f / currentCards.Count;

            AddClickListener(shopCardObject);
        }
        catch (System.Exception e)
        {
            // Caught here so one bad card does not abort the coroutine or the load callback.
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Clearing first keeps repeated SetCard calls on the same object from stacking handlers.
    /// </summary>
    private void AddClickListener(ShopCard card)
    {
        //Clear all previous listeners
        card.button.onClick.RemoveAllListeners();

        //Add a new listener
        card.button.onClick.AddListener(() =>
        {
            // Any click clears the new-item badge before listeners run.
            card.IsNewItem = false;

            if (ShopCardClickedListeners != null)
                ShopCardClickedListeners(card);
        });
    }
    public void ColorizePriceTags()
    {
        int coins = QuateVia.player.PlayerHandler.CurrentPlayer.progress.CoinCount;
        for (int i = 0; i < currentCards.Count; i++)
        {
            ShopCard card = currentCards[i];

            card.TooExpensive = coins < card.Price;
        }
    }
    /// <summary>
    /// A dirty way to force the layouts to become enabled/disabled on a defined time (custom frame or events)
    /// </summary>
    IEnumerator SetLayoutsEnabled(bool value)
    {
        // Grid and content fitters change first. Per-card layouts change one frame later.
        ContentSizeFitter gridSizeFitter = GetComponent<ContentSizeFitter>();
        gridSizeFitter.enabled = value;

        var grid = GetComponent<GridLayoutGroup>();
        grid.enabled = value;

        for (int j = 0; j < currentCards.Count; j++)
        {
            currentCards[j].SetContentSizeFitterEnabled(value);
        }

        yield return null;

        for (int j = 0; j < currentCards.Count; j++)
        {
            currentCards[j].SetLayoutsEnabled(value);
        }
    }
}
