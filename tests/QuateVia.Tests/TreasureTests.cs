/*
 * Exercises the treasure chest flow. Clicking the lid opens the chest, which fills a treasure
 * cards menu with card prefabs taken from its contents. Revealing and tapping each card adds it to
 * the player's inventory. Closing the menu flies the cards to the avatar button before the chest's
 * ClosedListeners run. Game settings and a test player are loaded first, because the card lookups
 * and the inventory come from them. A second test shows that a null predetermined slot is skipped,
 * and a third checks sticker map lookups.
 */
using System;
using System.Linq;
using QuateVia.game;
using QuateVia.player;
using QuateVia.treasure;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace QuateVia.Tests
{
    public class TreasureTests : EngineTest
    {
        /// <summary>
        /// Card prefab IDs used as the predetermined cards; the inventory must list them first and
        /// in this order.
        /// </summary>
        const int Cap = 900802951, Compass = 900802941;

        [Fact]
        public void TheChestOpensOnceDealsItsCardsAndClosesWhenAllAreRevealed()
        {
            GameSettings.LoadSettings(GameID.EkapeliRibbit);
            PlayerHandler.SetTestPlayer();
            // A fixed seed makes the drawn third card the same on every run, and the sticker
            // assertions below rely on it.
            UnityEngine.Random.InitState(3);
            var avatarButton = new GameObject("AvatarButton");
            // Placed at (50, 20) so the flight check can measure how close the cards land.
            avatarButton.transform.position = new Vector3(50, 20, 0);
            var cardPrefab = (GameObject)QuateVia.Start.SceneTable.LoadAsset("TreasureCard", typeof(GameObject));
            // totalCards of 3 with two predetermined cards means the chest draws one more card
            // itself.
            var contents = new TreasureContents { predeterminedCards = new[] { CardsMap.Instance.GetCard(Cap), CardsMap.Instance.GetCard(Compass) }, totalCards = 3 };
            TreasureChest chest = Host.Build<TreasureChest>("Chest", null, c =>
            {
                c.gameObject.AddComponent<TestRobotClickable>();
                c.cardPrefab = cardPrefab;
                // treasureContents is set through the reflection helper before the chest wakes.
                QuateVia.Start.SceneTable.Set(c, "treasureContents", contents);
            });
            var lid = new GameObject("Lid", typeof(BoxCollider), typeof(ChestClicked));
            lid.transform.SetParent(chest.transform, false);
            TreasureChest closed = null;
            chest.ClosedListeners += c => closed = c;

            // One click disables the lid collider and sets the robot click probability to 0, so
            // the chest cannot be opened again.
            lid.GetComponent<ChestClicked>().OnClick();
            Assert.False(lid.GetComponent<BoxCollider>().enabled);
            Assert.Equal(0, chest.GetComponent<TestRobotClickable>().ClickProbability);
            // After 1.2 s the chest animator is in Open and the menu holds all three cards.
            Host.Run(1.2f);
            Assert.Equal("Open", chest.animator.playingState);
            var menu = MenuManager.Instance.GetComponentInChildren<TreasureCardsMenu>();
            TreasureCard[] cards = menu.cardsHolder.GetComponentsInChildren<TreasureCard>();
            Assert.Equal(3, cards.Length);
            // The chest's third card is a sticker: it shows the sticker's sprite and title.
            Assert.Equal("sticker_star", QuateVia.Start.SceneTable.Get<Image>(cards[2], "picture").sprite.name);
            Assert.Equal("Star sticker", QuateVia.Start.SceneTable.Get<TMPro.TMP_Text>(cards[2], "title").text);

            // Each card can be tapped after its appear animation; a tap (the prefab's button calls
            // RevealCard, then the chest's listener) puts it in the inventory.
            Host.Run(1.1f);
            // The close button stays hidden until the last card is revealed.
            foreach (TreasureCard card in cards)
            {
                Assert.False(menu.closeButton.gameObject.activeSelf);
                Button button = card.transform.GetChild(0).GetComponent<Button>();
                Assert.True(button.interactable);
                card.RevealCard();
                button.onClick.Invoke();
            }
            Host.Run(0.5f);
            var owned = PlayerHandler.CurrentPlayer.progress.GetSetting<PlayerInventory>(ProgressID.playerInventory).GetCardPrefabIDsList(false);
            // Three IDs are owned, with Cap and Compass first in dealing order.
            Assert.Equal(3, owned.Count);
            Assert.Equal(new[] { Cap, Compass }, owned.Take(2));
            Assert.True(cards.All(c => c.cardContent.activeSelf));
            Assert.True(menu.closeButton.gameObject.activeSelf && menu.closeButton.interactable);

            // Closing flies the cards to the avatar button, then tells the listeners and closes the menu.
            menu.InvokeCloseListener();
            // One second in, the cards are within 50 units of the avatar button but the listener
            // has not run. After another 1.5 s it has received the chest, the cards are destroyed
            // and the menus are closed.
            Host.Run(1);
            Assert.True(Vector3.Distance(cards[0].transform.position, avatarButton.transform.position) < 50);
            Assert.Null(closed);
            Host.Run(1.5f);
            Assert.Same(chest, closed);
            Assert.True(cards.All(c => !c));
            Assert.False(MenuManager.Instance.InMenus());
        }

        [Fact]
        public void AnEmptyPredeterminedSlotIsSkippedAndTheChestStillCloses()
        {
            GameSettings.LoadSettings(GameID.EkapeliRibbit);
            PlayerHandler.SetTestPlayer();
            // The null slot is skipped, so with totalCards 2 only one card is dealt.
            var contents = new TreasureContents { predeterminedCards = new[] { CardsMap.Instance.GetCard(Cap), null }, totalCards = 2 };
            TreasureChest chest = Host.Build<TreasureChest>("Chest", null, c =>
            {
                c.gameObject.AddComponent<TestRobotClickable>();
                c.cardPrefab = (GameObject)QuateVia.Start.SceneTable.LoadAsset("TreasureCard", typeof(GameObject));
                QuateVia.Start.SceneTable.Set(c, "treasureContents", contents);
            });
            TreasureChest closed = null;
            chest.ClosedListeners += c => closed = c;

            // GiveCards is called directly instead of a lid click, and 2.3 s covers the opening
            // and the card's appear animation.
            chest.GiveCards();
            Host.Run(2.3f);
            var menu = MenuManager.Instance.GetComponentInChildren<TreasureCardsMenu>();
            // Single throws unless exactly one card was dealt.
            TreasureCard card = menu.cardsHolder.GetComponentsInChildren<TreasureCard>().Single();
            card.RevealCard();
            card.transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
            Assert.True(menu.closeButton.gameObject.activeSelf);
            menu.InvokeCloseListener();
            Host.Run(2.5f);
            Assert.Same(chest, closed);
        }

        [Fact]
        public void StickersMapReadsItsStickersAndFindsThemByIDAndSprite()
        {
            // The map holds 5 stickers. An unknown ID throws ArgumentException rather than
            // returning null, and ContainsSprite compares names case-sensitively.
            StickersMap map = StickersMap.Instance;
            Assert.Equal(5, map.stickers.Count);
            Assert.Equal("sticker_moon", map.GetStickerInfo(500004).spriteName);
            Assert.Throws<ArgumentException>(() => map.GetStickerInfo(42));
            Assert.True(map.ContainsSprite("sticker_cat"));
            Assert.False(map.ContainsSprite("Sticker_cat"));
        }
    }
}
