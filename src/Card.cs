using UnityEngine;

/// <summary>
/// A card's prefab. What the card gives is in its other components (a WearableItemCard gives
/// avatar items).
/// </summary>
public class Card : MonoBehaviour
{
}
