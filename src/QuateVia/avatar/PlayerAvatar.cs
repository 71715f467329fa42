using System;
using QuateVia.avatar.items;
using QuateVia.player;
using UnityEngine;

namespace QuateVia.avatar
{
    /// <summary>
    /// The avatar of a player, showing the player's PlayerAvatarSettings: those set before Awake,
    /// else the current player's.
    /// </summary>
    public class PlayerAvatar : BaseAvatar
    {
        /// <summary>Set when a player has been chosen: the avatar's scaler effect is to be restored.</summary>
        public static bool restoreScalerEffect;

        [NonSerialized]
        public PlayerAvatarSettings playerAvatarSettings;

        protected override void Awake()
        {
            if (playerAvatarSettings == null) playerAvatarSettings = PlayerHandler.CurrentPlayer.avatarSettings;
            avatarCustomization = playerAvatarSettings;
            base.Awake();
        }

        /// <summary>The bounds of the model's renderers (a point at the avatar when it has none).</summary>
        public Bounds GetBounds()
        {
            var bounds = new Bounds(transform.position, Vector3.zero);
            foreach (Renderer r in ModelInstance.GetComponentsInChildren<Renderer>()) bounds.Encapsulate(r.bounds);
            return bounds;
        }

        /// <summary>
        /// Puts on the item that the object's WearableItem defines, in place of the model's other
        /// items of its slot: saved in the player's look when asked, and shown when asked.
        /// </summary>
        public void WearItem(GameObject itemDefinition, bool save, bool show)
        {
            WearableItem item = itemDefinition.GetComponent<WearableItem>();
            if (save)
            {
                foreach (WearableItem other in ModelInstance.GetComponentsInChildren<WearableItem>(true))
                    if (other.slot == item.slot && other.itemID != item.itemID) playerAvatarSettings.UnEquipItem(other.itemID);
                playerAvatarSettings.EquipItem(item.itemID);
            }
            if (show) WearItems();
        }

        /// <summary>The player's avatar in the scene, or null.</summary>
        public static GameObject FindActivePlayerAvatar()
        {
            PlayerAvatar avatar = FindObjectOfType<PlayerAvatar>();
            return avatar != null ? avatar.gameObject : null;
        }
    }
}
