/*
 * Inspector-editable appearance for NPCs, serving the same avatar customization contract as the
 * player settings but kept in serialized fields instead of a save file. Each gender or color
 * setter stores its value and then notifies subscribers with true, without comparing against the
 * old value, so reassigning the same value still triggers a refresh.
 */
using QuateVia.player;
using System.Collections.Generic;
using UnityEngine;

namespace QuateVia.avatar
{
    [System.Serializable]
    public class NPCAvatarSettings : MonoBehaviour, IAvatarCustomization
    {
        #region Ekapeli backwards compatibility overrides

        [SerializeField, Candlelight.PropertyBackingField("Gender")]
        Gender _gender = Gender.boy;
        public Gender Gender
        {
            get { return _gender; }
            // Gender changes raise only the gender event; every color setter shares the single
            // color event.
            set { _gender = value; CallOnGenderChange(); }
        }

        [SerializeField, Candlelight.PropertyBackingField("SkinColor")]
        Color _skinColor = new Color32(208, 169, 98, 255);
        public Color SkinColor
        {
            get { return _skinColor; }
            set
            {
                _skinColor = value;
                CallOnColorChange();
            }
        }

        [SerializeField, Candlelight.PropertyBackingField("HairColor")]
        Color _hairColor = new Color32(49, 25, 0, 255);
        public Color HairColor
        {
            get { return _hairColor; }
            set
            {
                _hairColor = value;
                CallOnColorChange();
            }
        }

        [SerializeField, Candlelight.PropertyBackingField("ClothesColor")]
        Color _clothesColor = Color.blue;
        public Color ClothesColor
        {
            get { return _clothesColor; }
            set
            {
                _clothesColor = value;
                CallOnColorChange();
            }
        }

        [SerializeField, Candlelight.PropertyBackingField("PantsColor")]
        Color _pantsColor = Color.red;
        public Color PantsColor
        {
            get { return _pantsColor; }
            set
            {
                _pantsColor = value;
                CallOnColorChange();
            }
        }

        public List<int> EquippedItems
        {
            get
            {
                // NPCs carry no equipped items; callers receive null, not an empty list.
                return null;
            }
        }

        #endregion

        #region natural event overrides

        public event BaseAvatar.AvatarChangedListener genderChangedListener;
        protected void CallOnGenderChange()
        {
            // Events with no subscribers are null, so each raiser checks before invoking.
            if (genderChangedListener != null)
            {
                genderChangedListener(true);
            }
        }

        public event BaseAvatar.AvatarChangedListener colorChangedListener;

        protected void CallOnColorChange()
        {
            if (colorChangedListener != null)
            {
                colorChangedListener(true);
            }
        }

        public event BaseAvatar.AvatarChangedListener itemsChangedListener;

        protected void CallOnItemChange()
        {
            if (itemsChangedListener != null)
            {
                itemsChangedListener(true);
            }
        }

        #endregion
    }
}
