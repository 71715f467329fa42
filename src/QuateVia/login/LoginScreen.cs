/*
 * Drives the login menu by switching among five panel groups, and on wake opens either the
 * one-time intro panel or the login panel. For each valid value, ShowScreen first hides every
 * group through Hide and then enables one, so only one panel is visible at a time. The intro needs
 * an online setting, non-empty localized text, a time before a fixed cutoff and an unset
 * PlayerPrefs flag. Both a successful login and offline play hand control to the player selector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using QuateVia.user;
using QuateVia.playerselector;
using QuateVia.game;
using QuateVia.ui;

namespace QuateVia.login
{
    /// <summary>
    /// The member order fixes the integers accepted by ShowScreen(int): RegisterUser is 0,
    /// LoginUser 1, ForgotPassword 2, eula 3 and intro 4.
    /// </summary>
    public enum LoginScreens { RegisterUser, LoginUser, ForgotPassword, eula, intro };

    public class LoginScreen : GameModule
    {
        #region fields

        [Header("LoginScreen")]

        public GameObject loginUserGroup;

        public GameObject registerUserGroup;

        public GameObject forgottenPasswordGroup;

        public GameObject eulaGroup;

        public ScrollRect eulaScroll;

        public GameObject introGroup;

        #endregion
        #region methods

        private void Awake()
        {
            // User login data saved locally has been removed.
            UserHandler.Instance.RemoveAutoLogin(true);
            PlayerSelector.ForcePlayersReload();

            // Intro is shown only once, and only before the end date
            bool showIntro = GameSettings.onlineSettings.showServerIntroMessage && !string.IsNullOrEmpty(Language.Get("newuser_intro", "Servers"));
            if (showIntro)
            {
                DateTime endDate = new DateTime(2016, 11, 1);
                // A result of zero or more means local time has reached the cutoff, so the intro
                // is suppressed from that moment on.
                if (DateTime.Now.CompareTo(endDate) >= 0)
                    showIntro = false;
            }

            const string KEY = "ServerIntroShown";
            // The flag is set only when the intro is actually shown, so a first launch while the
            // intro is disabled does not use up the one showing.
            if (showIntro && PlayerPrefs.GetInt(KEY, 0) == 0)
            {
                ShowScreen(LoginScreens.intro);
                PlayerPrefs.SetInt(KEY, 1);
            }
            else
            {
                ShowScreen(LoginScreens.LoginUser);
            }
        }

        public override bool ExitModule()
        {
            Ekapeli.ExitGame();
            return true;
        }

        // Shows subScreen
        public void ShowScreen(int screen)
        {
            // The cast is not range-checked; a value outside 0–4 matches no case, so the current
            // panels stay as they are while DisabledUIObjects is still cleared.
            ShowScreen((LoginScreens)screen);
        }

        public void ShowScreen(LoginScreens screen)
        {
            switch (screen)
            {
                case LoginScreens.RegisterUser:
                    Hide();
                    registerUserGroup.SetActive(true);
                    break;
                case LoginScreens.LoginUser:
                    Hide();
                    loginUserGroup.SetActive(true);
                    break;
                case LoginScreens.ForgotPassword:
                    Hide();
                    forgottenPasswordGroup.SetActive(true);
                    break;
                case LoginScreens.eula:
                    Hide();
                    // With no EULA text for the current language, the EULA step is skipped and
                    // registration opens directly.
                    if (string.IsNullOrEmpty(Language.Get("newuser_eula", "Servers")))
                        registerUserGroup.SetActive(true);
                    else
                    {
                        eulaGroup.SetActive(true);
                        // In a ScrollRect, 1 is the top of the vertical range, so the agreement
                        // opens at its start.
                        eulaScroll.verticalNormalizedPosition = 1f;
                    }
                    break;
                case LoginScreens.intro:
                    Hide();
                    introGroup.SetActive(true);
                    break;
            }
            GUIHandler.DisabledUIObjects = false;
        }

        private void Hide()
        {
            loginUserGroup.SetActive(false);
            forgottenPasswordGroup.SetActive(false);
            registerUserGroup.SetActive(false);
            eulaGroup.SetActive(false);
            introGroup.SetActive(false);
        }

        public void LoginSuccess()
        {
            Debug.Log("Got auth token, load player selector");
            PlayerSelector.StartPlayerSelector();
        }

        public void PlayOffline()
        {
            // Clears the stored login, selects the local user and stores that user as the
            // auto-login, as LoginDialog.Logout does.
            UserHandler.Instance.RemoveAutoLogin(true);
            UserHandler.Instance.SelectUser(UserHandler.LocalUserID);
            UserHandler.Instance.SaveAutoLogin(UserHandler.Instance.CurrentUser);
            PlayerSelector.StartPlayerSelector();
        }


        #endregion
    }
}
