using System.Collections.Generic;
using QuateVia.files;
using UnityEngine;

namespace QuateVia.user
{
    /// <summary>
    /// The users: the current one, the local user 0, and the saved login that the next start
    /// signs in with.
    /// </summary>
    public class UserHandler
    {
        public const long LocalUserID = 0;
        const string AutoLoginKey = "AutoLoginUser";
        const string SessionTokenKey = "SessionToken";

        static UserHandler instance;

        readonly DataStorage storage;
        readonly Dictionary<long, User> users = new Dictionary<long, User>();
        User currentUser;

        /// <summary>The users of the current data storage.</summary>
        public static UserHandler Instance
        {
            get
            {
                if (instance == null || instance.storage != DataStorage.Instance) instance = new UserHandler(DataStorage.Instance);
                return instance;
            }
        }

        UserHandler(DataStorage storage)
        {
            this.storage = storage;
            CurrentUser = new User(LocalUserID, "");
        }

        /// <summary>The user playing now; a user set here is known to SelectUser.</summary>
        public User CurrentUser
        {
            get { return currentUser; }
            set { users[value.UserID] = currentUser = value; }
        }

        public User GetUser(long userID)
        {
            return users.TryGetValue(userID, out User user) ? user : null;
        }

        public void SelectUser(long userID)
        {
            CurrentUser = GetUser(userID);
        }

        /// <summary>Saves the user for the next start to sign in with.</summary>
        public void SaveAutoLogin(User user)
        {
            PlayerPrefs.SetString(AutoLoginKey, user.UserID + "\t" + user.UserName);
        }

        /// <summary>Removes the saved login and, when asked, the user's session token.</summary>
        public void RemoveAutoLogin(bool removeSessionToken)
        {
            PlayerPrefs.DeleteKey(AutoLoginKey);
            if (removeSessionToken) PlayerPrefs.DeleteKey(SessionTokenKey);
        }

        /// <summary>Makes the saved login's user current; false when no login is saved.</summary>
        public bool LoadAutoLogin()
        {
            string[] saved = PlayerPrefs.GetString(AutoLoginKey, "").Split('\t');
            if (saved.Length < 2) return false;
            CurrentUser = new User(long.Parse(saved[0]), saved[1]);
            return true;
        }
    }
}
