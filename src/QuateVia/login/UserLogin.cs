using UnityEngine;
using TMPro;
using QuateVia.connection;
using QuateVia.ui.menus;
using QuateVia.user;

namespace QuateVia.login
{
    /// <summary>
    /// The sign-in form on the login screen and in the login dialog.
    /// </summary>
    public class UserLogin : MonoBehaviour
    {
        public TMP_InputField userNameField;

        public TMP_InputField passwordField;

        /// <summary>
        /// The login button: signs the user in, selects and saves the user for auto-login, and tells
        /// the login screen or dialog; an empty field or a failed sign-in shows an error.
        /// </summary>
        public void Login()
        {
            if (userNameField.text == "" || passwordField.text == "")
            {
                MenuManager.Instance.ShowErrorDialog(null, Language.Get("loginFieldEmpty", "Servers"));
                return;
            }
            AuthServer.Instance.Login(userNameField.text, passwordField.text, (status, user) =>
            {
                if (status != ZalnenorStatusCode.OK)
                {
                    MenuManager.Instance.ShowErrorDialog(null, Language.Get("loginFailed", "Servers") + "\n" + status);
                    return;
                }
                UserHandler.Instance.CurrentUser = user;
                UserHandler.Instance.SaveAutoLogin(user);
                LoginScreen screen = GetComponentInParent<LoginScreen>();
                if (screen != null) screen.LoginSuccess();
                else GetComponentInParent<LoginDialog>().UserChanged();
            });
        }
    }
}
