using QuateVia.connection;
using UnityEngine;

namespace QuateVia.user
{
    /// <summary>A user's settings kept on the server.</summary>
    public class UserSettings
    {
        readonly User user;

        public UserSettings(User user)
        {
            this.user = user;
        }

        /// <summary>Asks the server for the user's settings; without an answer the ones here stay.</summary>
        public void LoadFromServer()
        {
            GameServer.Instance.QueueNetworkCall(() => GameServer.Instance.LoadUserSettings(user, result =>
            {
                if (result != ZalnenorStatusCode.OK) Debug.Log("User settings of " + user.UserName + " not loaded: " + result);
            }), 5);
        }
    }
}
