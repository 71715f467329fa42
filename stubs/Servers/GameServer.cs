// Stands in for the game's data server (GameServer). It never connects: ConnectionAvailable is
// false, nothing is ever being processed, and every call answers NoConnection, so the game keeps
// its data local.
using System;
using System.Collections.Generic;
using QuateVia.player;
using QuateVia.Protobuf.User;
using QuateVia.user;

namespace QuateVia.connection
{
    public class GameServer
    {
        public static GameServer Instance { get; } = new GameServer();

        public static bool ConnectionAvailable { get { return false; } }

        public static bool InstanceProcessing { get { return false; } }

        /// <summary>Runs the call at once; a higher priority would go first in a real queue.</summary>
        public void QueueNetworkCall(Action call, int priority)
        {
            call();
        }

        public void GetGroupsAndPlayers(Action<ZalnenorStatusCode, byte, List<Player>, List<ProtoPlayerGroupRights>> callback)
        {
            callback(ZalnenorStatusCode.NoConnection, 0, new List<Player>(), new List<ProtoPlayerGroupRights>());
        }

        public void UpdatePlayerProfiles(List<Player> players, Action<ZalnenorStatusCode, List<Player>> callback)
        {
            callback(ZalnenorStatusCode.NoConnection, new List<Player>());
        }

        /// <summary>Answers NoConnection, with the player's ID as it was.</summary>
        public void RegisterPlayer(Player player, string researchCode, List<long> groupIDs, Action<ZalnenorStatusCode, long> callback)
        {
            callback(ZalnenorStatusCode.NoConnection, player.playerID);
        }

        public void SendPlayerData(Player player, bool sendAll, Action<ZalnenorStatusCode> callback)
        {
            callback(ZalnenorStatusCode.NoConnection);
        }

        public void LoadGameState(Player player, Action<float> progress, Action<ZalnenorStatusCode> callback)
        {
            callback(ZalnenorStatusCode.NoConnection);
        }

        public void LoadUserSettings(User user, Action<ZalnenorStatusCode> callback)
        {
            callback(ZalnenorStatusCode.NoConnection);
        }
    }
}
