using System;
using System.Collections.Generic;
using System.Linq;
using QuateVia.game;
using QuateVia.levels;
using QuateVia.levelselector.map;
using QuateVia.player;
using QuateVia.ui.menus;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace QuateVia.Tests
{
    public class ShopTests : GameTest
    {
        const int Cap = 900802951, Crown = 900802955, MoneyBag = 900802926, Compass = 900802941, Purple = 7, Star = 500001;

        static PlayerProgress Progress { get { return PlayerHandler.CurrentPlayer.progress; } }

        static void Give(params int[] cardIDs)
        {
            var inventory = new PlayerInventory();
            inventory.cardPrefabIDs.AddRange(cardIDs);
            Progress.SetSetting(ProgressID.playerInventory, inventory);
        }

        static List<int> Owned()
        {
            return Progress.GetSetting<PlayerInventory>(ProgressID.playerInventory).GetCardPrefabIDsList(false);
        }

        /// <summary>The start's shop scene, opened with the given stock prefab, once its cards are made.</summary>
        static ShopScreen OpenShop(string shopName, CardCategory categories)
        {
            ShopScreen.shopInventory = Host.Build<ShopInventory>(shopName, null, i => i.categories = categories);
            QuateVia.Start.SceneTable.BuildScene(nameof(SceneName.Shop));
            Host.Run(1);
            return UnityEngine.Object.FindObjectOfType<ShopScreen>();
        }

        /// <summary>The card's entry in the cards map or the colours map.</summary>
        static CardInfo Info(int id)
        {
            return CardsMap.CheckIDExists(id) ? CardsMap.Instance.GetCard(id).info : ColorsMap.Instance.GetColors().Single(c => c.prefabID == id).ToCardInfo();
        }

        static List<ShopCard> Cards(ShopScreen shop)
        {
            return shop.cardSelector.ShopCards.currentCards;
        }

        static void Close(ShopScreen shop)
        {
            UnityEngine.Object.Destroy(shop.gameObject);
            Host.Frame();
        }

        [Fact]
        public void DynamicStockGrowsWithProgressAndIsKeptPassedLevelShopsLockBeyondProgress()
        {
            StartGame(GameID.EkapeliRibbit);
            PlayerHandler.SetTestPlayer();
            Progress.PutToDictionary(ProgressID.shopProgressData, "Things", 2);
            ShopScreen shop = OpenShop("Things", CardCategory.WEARABLE | CardCategory.INVENTORY | CardCategory.MAP);

            // 2 + progress picks, the categories taken in turn from the progress's one, newest first.
            List<int> stock = ShopInventory.GetShopAvailableInventory("Things");
            Assert.Equal(new[] { CardCategory.INVENTORY, CardCategory.MAP, CardCategory.WEARABLE, CardCategory.INVENTORY }, stock.Select(id => Info(id).cardCategory));
            Assert.Equal(Enumerable.Reverse(stock), Cards(shop).Select(c => c.Card.prefabID));
            // EkapeliRibbit's prices are a tenth, never below 1.
            Assert.All(Cards(shop), c => Assert.Equal(Info(c.Card.prefabID).price / 10, c.Price));
            Assert.Equal(1, ShopContents.ConvertCardPrice(1));

            // The next visit shows the same picks; an owned permanent one is hidden and not replaced.
            Close(shop);
            int permanent = stock.First(id => Info(id).IsPermanent());
            Give(permanent);
            shop = OpenShop("Things", CardCategory.WEARABLE | CardCategory.INVENTORY | CardCategory.MAP);
            Assert.Equal(Enumerable.Reverse(stock).Where(id => id != permanent), Cards(shop).Select(c => c.Card.prefabID));
            Assert.Equal(stock, ShopInventory.GetShopAvailableInventory("Things"));
            Close(shop);

            // QuateVia: 2 of the 5 levels passed open the cheapest 4 of the 9 wearables; the rest show locked, last.
            GameSettings.LoadSettings(GameID.QuateVia);
            GameLevels.CreateInstance();
            PlayerHandler.SetTestPlayer();
            Progress.SetSetting(ProgressID.playedLevels, GameLevels.Instance.levels.Take(2).ToDictionary(l => l.FullName, l => 1));
            shop = OpenShop("Clothes", CardCategory.WEARABLE);
            Assert.Equal(new[] { false, false, false, false, true, true, true, true, true }, Cards(shop).Select(c => c.Locked));
            Assert.True(Cards(shop).Take(4).Max(c => c.Price) <= Cards(shop).Skip(4).Min(c => c.Price));
            Close(shop);

            // Graphocup2018: 50 passes of the 100 aimed at open 5 and hide the locked ones.
            GameSettings.LoadSettings(GameID.Graphocup2018);
            Progress.SetSetting(ProgressID.playedLevels, new Dictionary<string, int> { { "Practice:Temple 1", 50 } });
            shop = OpenShop("Clothes", CardCategory.WEARABLE);
            Assert.Equal(5, Cards(shop).Count(c => !c.Locked));
            Assert.Equal(5, Cards(shop).Count);
        }

        [Fact]
        public void BuyingTakesTheCoinsAddsTheCardAndSellsOutPermanentOnes()
        {
            StartGame(GameID.EkapeliRibbit);
            PlayerHandler.SetTestPlayer();
            ShopScreen shop = OpenShop("All", CardCategory.ALL);
            ShowCardSelector selector = shop.cardSelector;
            ShopCard cap = Cards(shop).Single(c => c.Card.prefabID == Cap);
            ShopCard moneyBag = Cards(shop).Single(c => c.Card.prefabID == MoneyBag);
            Assert.True(cap.TooExpensive);
            // With no card shown the buy button is off from the start and does nothing.
            Assert.False(selector.buyButton.interactable);
            selector.Buy();

            shop.ProcessModuleCheat();
            Assert.False(cap.TooExpensive);
            cap.button.onClick.Invoke();
            Assert.Same(cap, selector.SelectedShopCard);
            selector.Buy();
            Assert.Equal(1000 - cap.Price, Progress.CoinCount);
            Assert.Equal(new[] { Cap }, Owned());
            Assert.True(cap.SoldOut);
            Assert.False(selector.buyButton.interactable);

            // A second click on the shown card buys at once; a power-up stays for sale.
            moneyBag.button.onClick.Invoke();
            moneyBag.button.onClick.Invoke();
            moneyBag.button.onClick.Invoke();
            Assert.Equal(1000 - cap.Price - 2 * moneyBag.Price, Progress.CoinCount);
            Assert.Equal(new[] { Cap, MoneyBag, MoneyBag }, Owned());
            Assert.False(moneyBag.SoldOut);

            // Without the coins, the price tags turn and insta-buy does nothing.
            Progress.ChangeCoinCount(-Progress.CoinCount);
            ShopCard crown = Cards(shop).Single(c => c.Card.prefabID == Crown);
            Assert.True(crown.TooExpensive);
            crown.button.onClick.Invoke();
            crown.button.onClick.Invoke();
            Assert.Equal(0, Progress.CoinCount);
            Assert.DoesNotContain(Crown, Owned());
        }

        [Fact]
        public void AMapCardLeavesForTheMapExitDeselectsFirstAndTheMenuPauses()
        {
            StartGame(GameID.EkapeliRibbit);
            PlayerHandler.SetTestPlayer();
            Give(Compass, Cap, Compass, Purple, Star);
            ShopScreen shop = OpenShop("All", CardCategory.ALL);

            shop.OpenMenu();
            Assert.True(Game.Paused);
            Assert.False(shop.menuButton.interactable);
            Assert.False(MenuManager.Instance.GetComponentInChildren<PauseMenu>().fullMenuButtons.activeSelf);
            MenuManager.Instance.BackToPreviousMenu();
            Assert.False(Game.Paused);
            Assert.True(shop.menuButton.interactable);

            Cards(shop)[0].button.onClick.Invoke();
            Assert.False(shop.ExitModule());
            Assert.Null(shop.cardSelector.SelectedShopCard);
            Assert.DoesNotContain("Menu", loadedScenes);

            // With a shop card shown, the inventory opens over it with a button per owned card; the cap, a colour
            // and a sticker cannot be used, the compass goes to the map.
            Cards(shop)[0].button.onClick.Invoke();
            shop.inventoryActivator.OpenInventory();
            Assert.Equal(ShowCardSelector.CardState.HIDDEN, shop.cardSelector.State);
            Button[] owned = shop.inventory.cardsHolder.GetComponentsInChildren<Button>();
            Assert.Equal(new[] { "Compass", "Cap", "Purple", "sticker_star" }, owned.Select(b => b.GetComponent<Image>().sprite.name));
            foreach (Button button in owned.Skip(1))
            {
                button.onClick.Invoke();
                Assert.Equal(button.GetComponent<Image>().sprite.name, shop.inventory.selectedCard.picture.sprite.name);
                Assert.False(shop.inventory.selectedCard.EnableSelecting);
            }
            owned[0].onClick.Invoke();
            shop.inventory.UseSelectedCard();
            Assert.Equal(Compass, MapScreen.UseCardQueue.prefabID);
            Host.Frame();
            Assert.Equal("Menu", loadedScenes.Last());
            Assert.False(shop);

            // A shop left under its pause menu lets go of the pause and of the menu.
            shop = OpenShop("All", CardCategory.ALL);
            shop.OpenMenu();
            Close(shop);
            Assert.False(Game.Paused);
            MenuManager.Instance.BackToPreviousMenu();
            Assert.False(MenuManager.Instance.InMenus());
        }

        [Fact]
        public void CoinsBeforeTheCardsAreMadeAndASecondLoadKeepTheGridWorking()
        {
            StartGame(GameID.EkapeliRibbit);
            PlayerHandler.SetTestPlayer();
            ShopScreen.shopInventory = Host.Build<ShopInventory>("All", null, i => i.categories = CardCategory.ALL);
            QuateVia.Start.SceneTable.BuildScene(nameof(SceneName.Shop));
            ShopScreen shop = UnityEngine.Object.FindObjectOfType<ShopScreen>();
            // The coin cheat while the first cards are still being made.
            shop.ProcessModuleCheat();
            Host.Run(1);
            Assert.All(Cards(shop), c => Assert.False(c.TooExpensive));

            // A second load lays its new cards out in the grid's cells.
            shop.cardSelector.ShopCards.Reload();
            Host.Run(1);
            Assert.Equal(Cards(shop).Count, Cards(shop).Select(c => c.transform.localPosition).Distinct().Count());
        }
    }
}
