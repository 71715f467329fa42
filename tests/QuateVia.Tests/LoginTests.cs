/*
 * Runs the login flow of Ekapeli profiles: the login screen's groups and the move to the player
 * selector, offline play, exit, the login dialog, sign-in errors and the manage-logins button.
 * loadedScenes records scene loads in order, and Host.Frame lets a pending scene switch complete.
 */
using QuateVia.game;
using QuateVia.login;
using QuateVia.ui.menus;
using QuateVia.user;
using UnityEngine;
using Xunit;

namespace QuateVia.Tests
{
    public class LoginTests : GameTest
    {
        [Fact]
        public void LoginScreenShowsOneGroupAtATimeAndLeadsToThePlayerSelector()
        {
            StartGame(GameID.Ekapeli);
            LoginScreen screen = Object.FindObjectOfType<LoginScreen>();
            Assert.True(screen.loginUserGroup.activeSelf);
            Assert.False(screen.introGroup.activeSelf);

            // ShowScreen takes a plain index as well as a LoginScreens value; index 2 shows the
            // forgotten-password group and hides the login group.
            screen.ShowScreen(2);
            Assert.True(screen.forgottenPasswordGroup.activeSelf);
            Assert.False(screen.loginUserGroup.activeSelf);
            // Asking for the eula screen shows the register group, while the eula group itself
            // stays hidden.
            screen.ShowScreen(LoginScreens.eula);
            Assert.True(screen.registerUserGroup.activeSelf);
            Assert.False(screen.eulaGroup.activeSelf || screen.forgottenPasswordGroup.activeSelf);

            // LoginSuccess loads the player selector after the login scene; the switch appears
            // after one frame.
            screen.LoginSuccess();
            Host.Frame();
            Assert.Equal(new[] { "Login", "PlayerSelector" }, loadedScenes);
        }

        [Fact]
        public void PlayOfflineSavesTheLocalUserSoTheNextStartOpensThePlayerSelector()
        {
            StartGame(GameID.EkapeliRibbit);
            // User 7, "teacher", is not local, so PlayOffline must replace it.
            UserHandler.Instance.CurrentUser = new User(7, "teacher");
            Object.FindObjectOfType<LoginScreen>().PlayOffline();
            Host.Frame();
            Assert.True(UserHandler.Instance.CurrentUser.isLocal);
            Assert.Equal("PlayerSelector", loadedScenes[1]);

            // After a host reset the stored local user is still there, so the next start skips the
            // login scene and loads only the player selector.
            Host.Reset();
            loadedScenes.Clear();
            StartGame(GameID.EkapeliRibbit);
            Assert.Equal(new[] { "PlayerSelector" }, loadedScenes);
        }

        [Fact]
        public void ExitModuleExitsTheGame()
        {
            StartGame(GameID.EkapeliRibbit);
            // ExitModule returns true and both ends the game and quits the application.
            Assert.True(Object.FindObjectOfType<LoginScreen>().ExitModule());
            Assert.True(Game.Exited);
            Assert.True(Application.isQuitting);
        }

        [Fact]
        public void LoginDialogShowsTheUserLogsOutToTheLocalUserAndCloses()
        {
            StartGame(GameID.EkapeliRibbit);
            LoginDialog dialog = MenuManager.Instance.SwitchMenu("LoginDialog").GetComponent<LoginDialog>();
            // With the local user the field reads "Local user" and there is no logout button.
            Assert.Equal("Local user", dialog.userNameField.text);
            Assert.False(dialog.logoutButton.activeSelf);

            UserHandler.Instance.CurrentUser = new User(7, "teacher");
            // CurrentUser was set directly, so UserChanged is what makes the dialog show the new
            // user.
            dialog.UserChanged();
            Assert.Equal("teacher", dialog.userNameField.text);
            Assert.True(dialog.logoutButton.activeSelf);

            // Logout returns to the local user and updates the field at once.
            dialog.Logout();
            Assert.True(UserHandler.Instance.CurrentUser.isLocal);
            Assert.Equal("Local user", dialog.userNameField.text);

            bool closed = false;
            dialog.closeEvent.AddListener(() => closed = true);
            dialog.Close();
            Assert.True(closed);
            // Closing the dialog fires closeEvent and leaves no menu open.
            Assert.False(MenuManager.Instance.InMenus());
        }

        [Fact]
        public void SignInRefusesAnEmptyFieldAndAnswersNoConnection()
        {
            StartGame(GameID.EkapeliRibbit);
            UserLogin form = Object.FindObjectOfType<UserLogin>();
            form.userNameField.text = "teacher";
            // With the password empty, Login shows a message instead of signing in; Answer(true)
            // dismisses it.
            form.Login();
            MessageDialog error = Object.FindObjectOfType<MessageDialog>();
            Assert.Equal("Type your user name and password.", error.messageText.text);
            error.Answer(true);
            Host.Frame();

            form.passwordField.text = "secret";
            form.Login();
            // With both fields filled the sign-in is tried and fails with NoConnection; the user
            // stays local and no scene is loaded.
            Assert.Equal("The sign-in failed:\nNoConnection", Object.FindObjectOfType<MessageDialog>().messageText.text);
            Assert.True(UserHandler.Instance.CurrentUser.isLocal);
            Assert.Equal(new[] { "Login" }, loadedScenes);
        }

        [Fact]
        public void ManageLoginsOpensOnlyWhenThePasswordCheckIsOK()
        {
            StartGame(GameID.EkapeliRibbit);
            var button = Host.Build<ManageLoginsButton>();
            UserHandler.Instance.CurrentUser = new User(7, "teacher");
            // For the non-local teacher the click opens nothing.
            button.OnClick();
            Assert.False(MenuManager.Instance.InMenus());

            // Once the local user is selected, the same click opens the manage-logins dialog.
            UserHandler.Instance.SelectUser(UserHandler.LocalUserID);
            button.OnClick();
            Assert.True(MenuManager.Instance.InMenus());
            Assert.NotNull(GameObject.Find("ManageLoginsDialog"));
        }
    }
}
