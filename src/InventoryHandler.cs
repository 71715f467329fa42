using QuateVia.game;
using UnityEngine;

/// <summary>The player's inventory: a card picked from it is shown, and its use button activates it.</summary>
public class InventoryHandler : MonoBehaviour
{
    public delegate void CardDelegate(Card card);
    public event CardDelegate CardChangedListeners;
    public event CardDelegate CardActivatedListeners;

    public SelectedCard selectedCard;

    private Card card;

    /// <summary>An inventory card's button: shows the card of that ID.</summary>
    public void SelectCard(int prefabID)
    {
        card = CardsMap.Instance.GetCard(prefabID);
        selectedCard.picture.sprite = card.picture;
        CardChangedListeners?.Invoke(card);
    }

    /// <summary>The use button.</summary>
    public void UseSelectedCard()
    {
        if (card != null && selectedCard.EnableSelecting) CardActivatedListeners?.Invoke(card);
    }
}
