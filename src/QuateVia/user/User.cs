using QuateVia.player;

namespace QuateVia.user
{
    /// <summary>
    /// A user of the game: the local user (ID 0), or a user signed in to the servers.
    /// </summary>
    public class User
    {
        public readonly long UserID;
        public readonly string UserName;
        public readonly UserSettings settings;

        PlayerGroup currentGroup;

        public User(long userID, string userName)
        {
            UserID = userID;
            UserName = userName;
            settings = new UserSettings(this);
        }

        public bool isLocal { get { return UserID == UserHandler.LocalUserID; } }

        /// <summary>The group of players the user has now, read from the user's file on first use.</summary>
        public PlayerGroup CurrentGroup
        {
            get { return currentGroup ?? (currentGroup = PlayerGroup.Load(UserID)); }
        }

        /// <summary>The player of the current group with the ID, or null.</summary>
        public Player GetPlayer(long playerID)
        {
            return CurrentGroup.GetPlayer(playerID);
        }
    }
}
