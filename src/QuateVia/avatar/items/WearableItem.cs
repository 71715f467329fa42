using UnityEngine;

namespace QuateVia.avatar.items
{
    /// <summary>An item on the avatar's model, worn in its slot when equipped.</summary>
    public class WearableItem : MonoBehaviour
    {
        public int itemID;
        public AvatarSlot slot;
    }
}
