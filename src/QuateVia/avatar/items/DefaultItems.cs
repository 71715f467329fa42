using QuateVia.player;

namespace QuateVia.avatar.items
{
    /// <summary>
    /// A list of default items that are also present within the masterlist.json
    /// </summary>
    public class DefaultItems
    {
        public const int DEFAULT_HANDS = 3;
        public const int DEFAULT_FEET = 2;
        public const int DEFAULT_HAIR_MALE = 1;
        /// <summary>
        /// All of these IDs must match items in the masterlist; the female hair ID is not
        /// sequential like the others.
        /// </summary>
        public const int DEFAULT_HAIR_FEMALE = -960234895;
        public const int DEFAULT_SHIRT = 5;
        public const int DEFAULT_PANTS = 4;
        public const int DEFAULT_DRESS = 6;

        /// <summary>
        /// Returns -1 for slots with no default, including any slot not listed here.
        /// </summary>
        public static int GetDefaultSlotItemID(AvatarSlot avatarSlot, Gender gender)
        {
            switch (avatarSlot)
            {
                case AvatarSlot.feet:
                    return DEFAULT_FEET;
                case AvatarSlot.hair:
                    return gender == Gender.boy ? DEFAULT_HAIR_MALE : DEFAULT_HAIR_FEMALE;
                case AvatarSlot.hands:
                    return DEFAULT_HANDS;
                case AvatarSlot.pants:
                    return DEFAULT_PANTS;
                case AvatarSlot.shirt:
                    return DEFAULT_SHIRT;
            }

            return -1;
        }
    }

    /// <summary>
    /// Data structure to hold a rigged model, used for default/nonmasterlist items.
    /// </summary>
    public class DefaultModelItem : WearableItem
    {
        public ClothModel defaultModel;
        public UnityEngine.Material clothMaterial;
    }
}
