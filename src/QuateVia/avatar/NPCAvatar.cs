/*
 * Guarantees an NPC has settings before the base Awake runs: an assigned field wins, then an
 * existing component, otherwise one is added, and it is handed over as avatarCustomization first.
 */
using UnityEngine;

namespace QuateVia.avatar
{
    public class NPCAvatar : BaseAvatar
    {

        #region dev console serialized fields

        public NPCAvatarSettings npcAvatarSettings;

        #endregion

        #region unity events

        protected override void Awake()
        {
            if (npcAvatarSettings == null)
            {
                npcAvatarSettings = GetComponent<NPCAvatarSettings>();
                if (npcAvatarSettings == null)
                {
                    npcAvatarSettings = gameObject.AddComponent<NPCAvatarSettings>();
                }
            }

            avatarCustomization = npcAvatarSettings;
            base.Awake();
        }

        #endregion
    }
}
