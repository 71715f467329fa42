using QuateVia.game;
using QuateVia.player;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's inventory: when the panel opens it shows a button per card the player owns; a card
/// picked from it is shown, and its use button activates it.
/// </summary>
public class InventoryHandler : MonoBehaviour
{
    public delegate void CardDelegate(Card card);
    public event CardDelegate CardChangedListeners;
    public event CardDelegate CardActivatedListeners;

    public SelectedCard selectedCard;
    public Transform cardsHolder;
    /// <summary>The button made for each owned card; its image shows the card.</summary>
    public Button cardButtonPrefab;

    private Card card;

    void OnEnable()
    {
        foreach (Transform old in cardsHolder) Destroy(old.gameObject);
        PlayerInventory owned = PlayerHandler.CurrentPlayer.progress.GetSetting(ProgressID.playerInventory, new PlayerInventory());
        foreach (int prefabID in owned.GetCardPrefabIDsList(true))
        {
            Button button = Instantiate(cardButtonPrefab, cardsHolder);
            button.GetComponent<Image>().sprite = FindCard(prefabID).picture;
            button.onClick.AddListener(() => SelectCard(prefabID));
        }
    }

    /// <summary>An inventory card's button: shows the card of that ID.</summary>
    public void SelectCard(int prefabID)
    {
        card = FindCard(prefabID);
        selectedCard.picture.sprite = card.picture;
        CardChangedListeners?.Invoke(card);
    }

    /// <summary>The use button.</summary>
    public void UseSelectedCard()
    {
        if (card != null && selectedCard.EnableSelecting) CardActivatedListeners?.Invoke(card);
    }

    /// <summary>A card of the cards map, a colour (ID 7 and up) or a sticker (500001 and up).</summary>
    static Card FindCard(int prefabID)
    {
        if (CardsMap.CheckIDExists(prefabID)) return CardsMap.Instance.GetCard(prefabID);
        if (ColorsMap.Instance.ColorExists(prefabID)) return ColorsMap.Instance.CreateCardInstance(new CardInfo { prefabID = prefabID });
        StickerInfo sticker = StickersMap.Instance.GetStickerInfo(prefabID);
        var go = new GameObject("StickerCard_" + sticker.spriteName) { hideFlags = HideFlags.HideInHierarchy };
        StickerCard stickerCard = go.AddComponent<StickerCard>();
        stickerCard.stickerInfo = sticker;
        return stickerCard;
    }
}
