using System;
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
        [NonSerialized]
        public PlayerAvatarSettings playerAvatarSettings;

        protected override void Awake()
        {
            if (playerAvatarSettings == null) playerAvatarSettings = PlayerHandler.CurrentPlayer.avatarSettings;
            avatarCustomization = playerAvatarSettings;
            base.Awake();
        }

        /// <summary>The player's avatar in the scene, or null.</summary>
        public static GameObject FindActivePlayerAvatar()
        {
            PlayerAvatar avatar = FindObjectOfType<PlayerAvatar>();
            return avatar != null ? avatar.gameObject : null;
        }
    }
}
