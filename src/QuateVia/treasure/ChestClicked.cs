/*
 * On click, marks the chest as not clickable, then sends GiveCards to this object and its
 * ancestors.
 */
using UnityEngine;

namespace QuateVia.treasure
{
    public class ChestClicked : MonoBehaviour
    {
        public void OnClick()
        {
            gameObject.SetClickable(false);
            gameObject.SendMessageUpwards("GiveCards");
        }
    }
}
