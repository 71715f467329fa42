/*
 * Shows which user is signed in and lets a non-local user log out back to the local user.
 * UpdateUser refreshes the name label and the logout button on every enable and after every user
 * change. UserChanged then raises userChangedEvent, and Close raises closeEvent before returning
 * to the previous menu.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;
using QuateVia.user;
using QuateVia.login;

namespace QuateVia.ui.menus
{
    public class LoginDialog : BaseMenu
    {
        public UserLogin userLogin;

        public TMP_Text userNameField;

        public GameObject logoutButton;

        public UnityEvent closeEvent = new UnityEvent();

        public UnityEvent userChangedEvent = new UnityEvent();

        private void OnEnable()
        {
            UpdateUser();
        }

        /// <summary>
        /// Removes saved login and user session token and selects default local user.
        /// </summary>
        public void Logout()
        {
            UserHandler.Instance.RemoveAutoLogin(true);
            UserHandler.Instance.SelectUser(UserHandler.LocalUserID);
            UserHandler.Instance.SaveAutoLogin(UserHandler.Instance.CurrentUser);

            // Refreshes the label and notifies listeners once the local user is selected.
            UserChanged();
        }

        private void UpdateUser()
        {
            // The logout button is hidden for the local user, so Logout is reachable only while a
            // non-local user is shown.
            if (UserHandler.Instance.CurrentUser.isLocal)
            {
                logoutButton.SetActive(false);
                userNameField.text = Language.Get("playerSelector_localUser", "ZalnenorUnity");
            }
            else
            {
                logoutButton.SetActive(true);
                userNameField.text = UserHandler.Instance.CurrentUser.UserName;
            }
        }

        public void UserChanged()
        {
            UpdateUser();

            userChangedEvent.Invoke();
        }

        public void Close()
        {
            closeEvent.Invoke();

            BackToPreviousMenu();
        }
    }
}
