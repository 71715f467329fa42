using UnityEngine;

namespace QuateVia.ui.menus
{
    /// <summary>The pause menu; the minimal one hides the buttons only the full one has.</summary>
    public class PauseMenu : BaseMenu
    {
        public enum MenuType { FullPauseMenu, MinimalPauseMenu }

        public MenuType menuType;
        public GameObject fullMenuButtons;

        internal override void OnShowMenu()
        {
            fullMenuButtons.SetActive(menuType != MenuType.MinimalPauseMenu);
        }
    }
}
