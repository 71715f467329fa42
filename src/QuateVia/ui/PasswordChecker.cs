using System;
using QuateVia.connection;
using QuateVia.user;

namespace QuateVia.ui
{
    /// <summary>
    /// Checks the current user's password before protected menus open. A local user has no
    /// password; a signed-in user's password is checked by the sign-in server.
    /// </summary>
    public static class PasswordChecker
    {
        public enum PasswordResult { OK, WrongPassword, NoConnection }

        public static void PasswordCheck(Action<PasswordResult> resultListener, string password)
        {
            User user = UserHandler.Instance.CurrentUser;
            if (user.isLocal)
            {
                resultListener(PasswordResult.OK);
                return;
            }
            AuthServer.Instance.CheckPassword(user.UserName, password, status => resultListener(
                status == ZalnenorStatusCode.OK ? PasswordResult.OK
                : status == ZalnenorStatusCode.NoConnection ? PasswordResult.NoConnection : PasswordResult.WrongPassword));
        }
    }
}
