/*
 * Runs the shop screen. Awake hooks the card selector and inventory events, then hands an
 * inventory prefab to the shop contents and reloads it. Buying takes coins, adds the card to the
 * saved player inventory and marks permanent cards sold out. Opening the pause menu disables the
 * buttons and pauses until the menus close, and leaving the screen first clears any selected card
 * before it returns to the level selector.
 */
using QuateVia.avatar;
using QuateVia.avatar.items;
using QuateVia.player;
using QuateVia.ui.menus;
using QuateVia;
using UnityEngine;
using UnityEngine.UI;

public class ShopScreen : GameModule
{
    /// <summary>
    /// Set before the screen is created. Awake uses it once and clears it, so a later instance
    /// falls back to debugShopInventory unless it is set again.
    /// </summary>
    public static ShopInventory shopInventory = null;

	public ShopInventory debugShopInventory;

    public InventoryHandler inventory;
    public InventoryActivator inventoryActivator;

    public ShowCardSelector cardSelector;

    public AudioClip transactionSound;
    public AudioClip clickSound;

    private bool enableInputs = true;
    public bool EnableInputs
    {
        get
        {
            return enableInputs;
        }
        set
        {
            // Buttons are only touched when the value actually changes.
            if (enableInputs != value)
            {
                enableInputs = value;

                exitButton.GetComponent<Button>().interactable = value;
                menuButton.interactable = value;
                inventoryButton.interactable = value;
                avatarButton.interactable = value;
            }
        }

    }

    public Button menuButton;
    public Button inventoryButton;
    public Button avatarButton;

    void Awake()
    {
        cardSelector.CardInstaBuyListeners += this.CardInstaBuy;
        cardSelector.CardSelectedListeners += this.HandleCardSelected;
        cardSelector.CardBoughtListeners += this.HandleCardBuying;

        inventory.CardChangedListeners += HandleCardChanged;
        inventory.CardActivatedListeners += HandleCardActivated;
        inventoryActivator.InventoryOpenedListeners += HandleInventoryOpening;


        // The static inventory wins over the debug one; with neither set, the shop contents are
        // never reloaded.
        if (shopInventory != null)
        {
            cardSelector.shopCards.inventoryPrefab = shopInventory;
            cardSelector.shopCards.Reload();

            shopInventory = null;
        }
        else if (debugShopInventory != null)
        {
            cardSelector.shopCards.inventoryPrefab = debugShopInventory;
            cardSelector.shopCards.Reload();
        }
    }

    private void OnDestroy()
    {
        // Clears the LogicPause cause when the screen goes away, and the menu pause and its
        // listener when it goes away under its pause menu.
        Game.SetPaused(false, PauseCause.LogicPause);
        MenuManager.Instance.OnLeavingMenusListener -= MenusClosed;
        Game.SetPaused(false, PauseCause.MenuPause);
    }
    public void OpenMenu()
    {
        MenuManager.Instance.SwitchMenu("Pause Menu", (m) =>
            {
                m.GetComponent<PauseMenu>().menuType = PauseMenu.MenuType.MinimalPauseMenu;
            });

        // MenusClosed removes itself, so each OpenMenu call gets exactly one matching resume.
        MenuManager.Instance.OnLeavingMenusListener += MenusClosed;

        EnableInputs = false;
        Game.SetPaused(true, PauseCause.MenuPause);
    }
    void MenusClosed(GameObject lastMenu)
    {
        MenuManager.Instance.OnLeavingMenusListener -= MenusClosed;
        EnableInputs = true;

        Game.SetPaused(false, PauseCause.MenuPause);
    }

    void HandleInventoryOpening()
    {
        // Animations are off only while the state changes, so the selector hides at once and later
        // transitions still animate.
        cardSelector.enableAnimations = false;
        cardSelector.State = ShowCardSelector.CardState.HIDDEN;
        cardSelector.enableAnimations = true;
    }

    void HandleCardChanged(Card card)
    {
        // A null card, a card outside INVENTORY and MAP, or one whose CanUse is false all leave
        // selecting disabled.
        bool enable = false;
        if (card != null)
        {
            enable = (card.Category == CardCategory.INVENTORY || card.Category == CardCategory.MAP);
            if (enable && !card.CanUse())
                enable = false;
        }
        inventory.selectedCard.EnableSelecting = enable;
    }

    void HandleCardActivated(Card card)
    {
        if (card.Category == CardCategory.MAP)
        {
            inventoryActivator.CloseInventory();
            QuateVia.levelselector.map.MapScreen.UseCardQueue = card;
            // Clearing the selection first stops ExitModule from taking its deselect-and-stay
            // branch.
            cardSelector.SelectedShopCard = null;
            ExitModule();
        }
    }

    void HandleDragAreaTouchStarted(GridDragUpdater dragUpdater)
    {
        cardSelector.SelectedShopCard = null;
    }


    void HandleCardBuying(ShopCard shopCard)
    {
        BuyCard(shopCard, false);
    }

    private void BuyCard(ShopCard shopCard, bool stolen)
    {
        PlayerProgress progress = QuateVia.player.PlayerHandler.CurrentPlayer.progress;

        GetComponent<AudioSource>().PlayOneShot(transactionSound);
        // A stolen card skips the coin deduction and the price-tag refresh.
        if (!stolen)
        {
            progress.ChangeCoinCount(-shopCard.Price);
            cardSelector.ShopCards.ColorizePriceTags();
        }

        PlayerInventory inventory = progress.GetSetting<PlayerInventory>(ProgressID.playerInventory, new PlayerInventory());
        // Only a successful add is saved. Permanent cards then show as sold out, while consumables
        // stay on sale.
        if (inventory.AddCard(shopCard.Card, false))
        {
            progress.SetSetting(ProgressID.playerInventory, inventory, QuateVia.player.DataChangeImportance.Normal);

            shopCard.SoldOut = shopCard.Card.IsPermanent;
        }

        AvatarButtonManager.UpdateButtonsAvailability();
    }

    void CardInstaBuy(ShopCard shopCard)
    {
        // A price equal to the coin count still counts as affordable.
        bool canBuy = shopCard.Price <= QuateVia.player.PlayerHandler.CurrentPlayer.progress.CoinCount;

        if (canBuy)
        {
            BuyCard(shopCard, false);
            cardSelector.UpdateBuyButton();
        }
    }
    void HandleCardSelected(ShopCard shopCard)
    {
        GetComponent<AudioSource>().PlayOneShot(clickSound);
    }

    /// <summary>
    /// Back works in two steps: the first call only deselects and returns false, and the next one
    /// leaves the screen.
    /// </summary>
    public override bool ExitModule()
    {
        if (cardSelector.SelectedShopCard)
        {
            cardSelector.SelectedShopCard = null;
            return false;
        }

        // Show the LevelSelector-main screen
        QuateVia.levelselector.BaseLevelSelector.StartLevelSelector();

        return true;
    }
    public override void ProcessModuleCheat()
    {
        Debug.Log("Add money");
        // The coin change fires CoinCountChangeListener, so ShopContents recolors its price tags.
        QuateVia.player.PlayerHandler.CurrentPlayer.progress.ChangeCoinCount(1000);
    }
}
