using UnityEngine;

namespace QuateVia.ui.menus
{
    /// <summary>
    /// Base of the menus that MenuManager opens by prefab name.
    /// </summary>
    public class BaseMenu : MonoBehaviour
    {
        /// <summary>Closes this menu and returns to the one under it.</summary>
        public void BackToPreviousMenu()
        {
            MenuManager.Instance.BackToPreviousMenu();
        }

        internal virtual void OnShowMenu()
        {
        }

        internal virtual void OnHideMenu()
        {
        }
    }
}
