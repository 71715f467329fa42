using System.Collections.Generic;
using System.Linq;
using QuateVia.avatar.items;
using QuateVia.game;
using QuateVia.player;
using UnityEngine;

namespace QuateVia.avatar
{
    /// <summary>
    /// An avatar shown from its customization: the model of its gender, tinted with its colours
    /// (the avatar shader's _SkinColor, _HairColor, _ClothesColor and _PantsColor), wearing its
    /// items. A gender change rebuilds the model; a colour change tints it again.
    /// </summary>
    public class BaseAvatar : MonoBehaviour
    {
        /// <summary>Called by a customization when it changes (always with true).</summary>
        public delegate void AvatarChangedListener(bool changed);

        static readonly int SKIN_COLOR_ID = Shader.PropertyToID("_SkinColor");
        static readonly int HAIR_COLOR_ID = Shader.PropertyToID("_HairColor");
        static readonly int CLOTHES_COLOR_ID = Shader.PropertyToID("_ClothesColor");
        static readonly int PANTS_COLOR_ID = Shader.PropertyToID("_PantsColor");

        public GameObject boyModel;
        public GameObject girlModel;

        /// <summary>Set by the subclass before Awake.</summary>
        protected IAvatarCustomization avatarCustomization;

        public GameObject ModelInstance { get; private set; }

        protected virtual void Awake()
        {
            avatarCustomization.genderChangedListener += GenderChanged;
            avatarCustomization.colorChangedListener += ColorChanged;
            GenderChanged(true);
        }

        void OnDestroy()
        {
            avatarCustomization.genderChangedListener -= GenderChanged;
            avatarCustomization.colorChangedListener -= ColorChanged;
        }

        void GenderChanged(bool changed)
        {
            if (ModelInstance != null) Destroy(ModelInstance);
            ModelInstance = Instantiate(avatarCustomization.Gender == Gender.girl ? girlModel : boyModel, transform);
            ColorChanged(true);
            WearItems();
        }

        void ColorChanged(bool changed)
        {
            var block = new MaterialPropertyBlock();
            foreach (Renderer r in ModelInstance.GetComponentsInChildren<Renderer>(true))
            {
                r.GetPropertyBlock(block);
                block.SetColor(SKIN_COLOR_ID, avatarCustomization.SkinColor);
                block.SetColor(HAIR_COLOR_ID, avatarCustomization.HairColor);
                block.SetColor(CLOTHES_COLOR_ID, avatarCustomization.ClothesColor);
                block.SetColor(PANTS_COLOR_ID, avatarCustomization.PantsColor);
                r.SetPropertyBlock(block);
            }
        }

        /// <summary>
        /// Shows the model's equipped items, and the slot's default item in each slot with none. An
        /// equipped item the model lacks is put on it from its card's definition.
        /// </summary>
        protected void WearItems()
        {
            List<int> equipped = avatarCustomization.EquippedItems ?? new List<int>();
            foreach (int id in equipped.Except(ModelInstance.GetComponentsInChildren<WearableItem>(true).Select(i => i.itemID)).ToList())
            {
                WearableItem definition = CardsMap.Instance.GetItemDefinition(id);
                if (definition != null) Instantiate(definition.gameObject, ModelInstance.transform);
            }
            WearableItem[] items = ModelInstance.GetComponentsInChildren<WearableItem>(true);
            var worn = new HashSet<AvatarSlot>(items.Where(i => equipped.Contains(i.itemID)).Select(i => i.slot));
            foreach (WearableItem item in items)
                item.gameObject.SetActive(equipped.Contains(item.itemID)
                    || !worn.Contains(item.slot) && item.itemID == DefaultItems.GetDefaultSlotItemID(item.slot, avatarCustomization.Gender));
        }
    }
}
