using TMPro;
using UnityEngine;

namespace QuateVia.ui.menus
{
    /// <summary>A dialog that shows a message, with a loading icon if asked, while work goes on.</summary>
    public class ProgressDialogUI : BaseMenu
    {
        public TMP_Text messageText;
        public GameObject loadingIcon;

        static ProgressDialogUI open;

        public static void ShowProgressDialog(string message, bool showLoadingIcon)
        {
            GameObject menu = MenuManager.Instance.SwitchMenu("ProgressDialog");
            if (menu == null) return;
            open = menu.GetComponent<ProgressDialogUI>();
            open.messageText.text = message;
            open.loadingIcon.SetActive(showLoadingIcon);
        }

        public static void CloseProgressDialog()
        {
            if (open != null) open.BackToPreviousMenu();
            open = null;
        }
    }
}
