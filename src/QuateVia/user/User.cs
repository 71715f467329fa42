namespace QuateVia.user
{
    /// <summary>
    /// A user of the game: the local user (ID 0), or a user signed in to the servers.
    /// </summary>
    public class User
    {
        public readonly long UserID;
        public readonly string UserName;

        public User(long userID, string userName)
        {
            UserID = userID;
            UserName = userName;
        }

        public bool isLocal { get { return UserID == UserHandler.LocalUserID; } }
    }
}
