// Stands in for the game's sign-in server (AuthServer). It never connects: every call answers
// NoConnection, so the game takes its offline paths.
using System;
using QuateVia.user;

namespace QuateVia.connection
{
    public class AuthServer
    {
        public static AuthServer Instance { get; } = new AuthServer();

        public static bool ConnectionAvailable { get { return false; } }

        public static bool InstanceProcessing { get { return false; } }

        /// <summary>Checks a user's password; answers NoConnection.</summary>
        public void CheckPassword(string userName, string password, Action<ZalnenorStatusCode> callback)
        {
            callback(ZalnenorStatusCode.NoConnection);
        }

        /// <summary>Signs the user in and answers with the user; answers NoConnection.</summary>
        public void Login(string userName, string password, Action<ZalnenorStatusCode, User> callback)
        {
            callback(ZalnenorStatusCode.NoConnection, null);
        }
    }
}
