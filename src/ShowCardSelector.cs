using QuateVia.player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the shop card clicked in the grid with its texts and the buy button. A click on the card
/// already shown buys it at once unless it is sold out or locked; the buy button buys the shown
/// card while the coins cover it.
/// </summary>
public class ShowCardSelector : MonoBehaviour
{
    public enum CardState { HIDDEN, SHOWN }

    public delegate void ShopCardDelegate(ShopCard shopCard);
    public event ShopCardDelegate CardInstaBuyListeners;
    public event ShopCardDelegate CardSelectedListeners;
    public event ShopCardDelegate CardBoughtListeners;

    public ShopContents shopCards;
    public ShopContents ShopCards { get { return shopCards; } }

    public Animator animator;
    public Image picture;
    public TMP_Text title, description;
    public Button buyButton;
    /// <summary>When off, state changes jump to the end of their animation.</summary>
    public bool enableAnimations = true;

    private CardState state = CardState.HIDDEN;
    private ShopCard selectedShopCard;

    public CardState State
    {
        get { return state; }
        set
        {
            state = value;
            animator.Play(value.ToString(), 0, enableAnimations ? 0 : 1);
        }
    }

    public ShopCard SelectedShopCard
    {
        get { return selectedShopCard; }
        set
        {
            selectedShopCard = value;
            if (value)
            {
                picture.sprite = value.Card.picture;
                title.text = value.Card.TranslatedTitle;
                description.text = value.Card.TranslatedDescription;
            }
            State = value ? CardState.SHOWN : CardState.HIDDEN;
            UpdateBuyButton();
        }
    }

    void Awake()
    {
        shopCards.ShopCardClickedListeners += CardClicked;
        PlayerHandler.CurrentPlayer.progress.CoinCountChangeListener += CoinsChanged;
        UpdateBuyButton();
    }

    void OnDestroy()
    {
        PlayerHandler.CurrentPlayer.progress.CoinCountChangeListener -= CoinsChanged;
    }

    void CoinsChanged(int amount)
    {
        UpdateBuyButton();
    }

    void CardClicked(ShopCard shopCard)
    {
        if (shopCard == selectedShopCard)
        {
            if (!shopCard.SoldOut && !shopCard.Locked) CardInstaBuyListeners?.Invoke(shopCard);
            return;
        }
        SelectedShopCard = shopCard;
        CardSelectedListeners?.Invoke(shopCard);
    }

    /// <summary>The buy button.</summary>
    public void Buy()
    {
        if (!buyButton.interactable) return;
        CardBoughtListeners?.Invoke(selectedShopCard);
        UpdateBuyButton();
    }

    /// <summary>The buy button works for a shown card that is open, not sold out, and covered by the coins.</summary>
    public void UpdateBuyButton()
    {
        buyButton.interactable = selectedShopCard && !selectedShopCard.SoldOut && !selectedShopCard.Locked
            && selectedShopCard.Price <= PlayerHandler.CurrentPlayer.progress.CoinCount;
    }
}
