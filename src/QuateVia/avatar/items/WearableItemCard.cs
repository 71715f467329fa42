using System.Collections.Generic;
using UnityEngine;

namespace QuateVia.avatar.items
{
    /// <summary>The part of a card that gives avatar items: the items' definitions.</summary>
    public class WearableItemCard : MonoBehaviour
    {
        public List<WearableItem> itemDefinitions = new List<WearableItem>();
    }
}
