/*
 * Builds the list of reward cards for a treasure chest and hosts them in a menu. PrepareCards
 * fills the chest's slots in a fixed order: predetermined cards first, then chance rolls for a
 * color unlock, an item and a money bag, then random stickers until every slot is taken. The
 * random helpers draw candidates from ColorsMap, CardsMap and StickersMap, and CreateStickerCard
 * makes the card objects for stickers. OnShowMenu turns the holder's layout back on after
 * TreasureChest turns it off once cards are placed, and InvokeCloseListener runs the chest's close
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using QuateVia.game;
using QuateVia.ui.menus;

namespace QuateVia.treasure {
    public class TreasureCardsMenu : BaseMenu
    {
        public Transform cardsHolder;
        public Button closeButton;

        /// <summary>
        /// Set by TreasureChest to its Close method before cards are dealt.
        /// </summary>
        public DefaultDelegate closeListener;

        /// <summary>
        /// Cached after the first load in CreateStickerCard.
        /// </summary>
        GameObject stickerCardPrefab = null;

        /// <summary>
        /// Layout is restored each time the menu shows so newly added cards get arranged again.
        /// </summary>
        internal override void OnShowMenu()
        {
            cardsHolder.GetComponent<ContentSizeFitter>().enabled = true;
            cardsHolder.GetComponent<LayoutGroup>().enabled = true;
        }
        
        public ColorCardInfo GetRandomColorCard()
        {
            // Dereferences CurrentPlayer directly, so a current player must exist.
            IList<int> unlockedColorIDs = player.PlayerHandler.CurrentPlayer.avatarColors.GetUnlockedColorIDs();

            List<ColorCardInfo> lockedRewardColorCards = new List<ColorCardInfo>();
            //Get any available colors
            foreach (ColorCardInfo ci in ColorsMap.Instance.GetColors())
            {
                // Keeps only reward colors the player has not unlocked; for example, reward colors
                // 3, 5 and 8 with 5 unlocked leave 3 and 8 to pick from.
                if (ci.rewardColor && !unlockedColorIDs.Contains(ci.prefabID))
                    lockedRewardColorCards.Add(ci);
            }

            //Pick a random color rewards
            if (lockedRewardColorCards.Count > 0)
                return lockedRewardColorCards[UnityEngine.Random.Range(0, lockedRewardColorCards.Count)];
            else
                return ColorCardInfo.defaultCard;
        }

        public CardInfo GetRandomItemCard()
        {
            List<CardInfo> unlockedCards = new List<CardInfo>();
            // Starts from the list CardsMap fills through the ref parameter, then keeps only cards
            // flagged PossibleReward that are not AvatarColorUnlock.
            CardsMap.Instance.GetFilteredCardInfoList(ref unlockedCards);

            List<CardInfo> possibleRewardCards = new List<CardInfo>();
            for (int i = 0; i < unlockedCards.Count; i++)
            {
                CardInfo c = unlockedCards[i];
                if ((c.features & CardFeature.AvatarColorUnlock) == CardFeature.AvatarColorUnlock)
                    continue; //Skip avatar color items; they are given by default.

                if ((c.features & CardFeature.PossibleReward) != CardFeature.PossibleReward)
                    continue; //Only give cards marked as possible rewards

                possibleRewardCards.Add(c);
            }

            //Pick a possible reward card
            if (possibleRewardCards.Count > 0)
                return possibleRewardCards[UnityEngine.Random.Range(0, possibleRewardCards.Count)];
            else
                return CardInfo.defaultCard;
        }

        public StickerInfo GetRandomSticker()
        {
            // The int overload of Random.Range excludes its upper bound, so the index stays below
            // Count.
            return StickersMap.Instance.stickers[Random.Range(0, StickersMap.Instance.stickers.Count)];
        }
        
        public List<Card> PrepareCards(TreasureContents treasureContents)
        {
            // Example: totalCards 3 with one predetermined card; if the color roll fails, the item
            // roll succeeds and the money roll fails, one sticker fills the last slot for three
            // cards in all.
            int totalCardsInChest = treasureContents.totalCards;
            if (totalCardsInChest <= 0) totalCardsInChest = 1; //Minimum reward

            //Card list
            List<Card> possibleRewards = new List<Card>();

            //Pre-determined reward cards
            if (treasureContents.predeterminedCards != null)
            {
                //Add min(predefinedCardsCount, totalCardsInChest) to the list (we can't give more cards than there are slots in the chest)
                int i = 0, l = 0;
                // Null entries from predeterminedCards are kept and take a slot; TreasureChest
                // later treats them as empty slots.
                l = Mathf.Min(treasureContents.predeterminedCards.Length, totalCardsInChest);
                for (i = 0; i < l; i++)
                {
                    Card predefinedCard = treasureContents.predeterminedCards[i];
                    possibleRewards.Add(predefinedCard);
                    if (predefinedCard != null)
                        Debug.Log("Added predetermined reward card " + predefinedCard.prefabID);
                }
            }

            //Color cards
            if (possibleRewards.Count < totalCardsInChest && Random.value < 0.07f) //7% chance
            {
                ColorCardInfo colorInfo = GetRandomColorCard();
                // A candidate with prefabID 0 adds nothing, leaving its slot to later rolls or to
                // stickers.
                if (colorInfo.prefabID != 0)
                {
                    Card card = QuateVia.game.ColorsMap.CreateCardInstance(colorInfo, null);
                    possibleRewards.Add(card);
                    Debug.Log("Added color unlock reward " + colorInfo.prefabID);
                }
            }

            // Colour, item and money rolls only run while slots remain; the item roll is skipped when
            // a candidate list is empty via prefabID 0.
            if (possibleRewards.Count < totalCardsInChest)
                //Item cards
                if (Random.value < 0.13f) //13% chance
                {
                    CardInfo cardInfo = GetRandomItemCard();
                    if (cardInfo.prefabID != 0)
                    {
                        Card card = CardsMap.Instance.GetCard(cardInfo);
                        possibleRewards.Add(card);
                        Debug.Log("Added item reward " + cardInfo.prefabID);
                    }
                }

            //Money bags!
            if (possibleRewards.Count < totalCardsInChest)
                if (Random.value < 0.3f) {
                    // Fetched from CardsMap by a fixed card ID.
                    Card moneyBagcard = QuateVia.game.CardsMap.Instance.GetCard(900802926);
                    possibleRewards.Add(moneyBagcard);
                    Debug.Log("Added money bag reward");
                }

            //Fill with sticker cards
            while (possibleRewards.Count < totalCardsInChest)
            {
                //Add sticker card
                StickerInfo selectedSticker = GetRandomSticker();
                Card card = CreateStickerCard(selectedSticker);
                possibleRewards.Add(card);
                Debug.Log("Added sticker reward " + selectedSticker.spriteName);
            }

            return possibleRewards;
        }

        /// <summary>
        /// Each sticker gets a new instance, hidden from the hierarchy, named after its sprite and
        /// given the sticker data on its StickerCard component.
        /// </summary>
        private Card CreateStickerCard(StickerInfo stickerInfo)
        {
            if(stickerCardPrefab==null)
                stickerCardPrefab = Resources.Load<GameObject>("GenericStickerCard");

            GameObject cardGO = Instantiate(stickerCardPrefab);
            cardGO.hideFlags = HideFlags.HideInHierarchy;

            Card card = cardGO.GetComponent<Card>();
            card.name = "StickerCard_" + stickerInfo.spriteName;

            StickerCard stickerCard = cardGO.GetComponent<StickerCard>();
            stickerCard.stickerInfo = stickerInfo;

            return card;
        }

        public void InvokeCloseListener() {
            // The button is disabled before the callback so a further press cannot start closing
            // twice.
            closeButton.interactable = false;
            if (closeListener != null) closeListener();
        }
    }
}
