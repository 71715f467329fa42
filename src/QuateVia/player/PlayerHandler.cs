using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuateVia.connection;
using QuateVia.files;
using QuateVia.game;
using QuateVia.user;

namespace QuateVia.player
{
    /// <summary>
    /// The players: the one playing now, loading, registering, sending and deleting saved ones,
    /// and the test player.
    /// </summary>
    public static class PlayerHandler
    {
        /// <summary>Answers a registration: the player with its old (temporary) and new ID.</summary>
        public delegate void RegistrationCallback(ZalnenorStatusCode result, Player player, long oldPlayerID, long newPlayerID);

        /// <summary>The test player lives in memory only.</summary>
        public const long TestPlayerID = -1;

        public static Player CurrentPlayer { get; set; }

        /// <summary>Called with each player deleted.</summary>
        public static event Action<Player> PlayerDeletedEvent;

        public static Player LoadPlayer(long playerID)
        {
            var player = new Player(playerID);
            player.LoadLocalData();
            return player;
        }

        /// <summary>Leaves the current player: none is playing.</summary>
        public static void ExitPlayer()
        {
            CurrentPlayer = null;
        }

        /// <summary>Makes a fresh test player the current player.</summary>
        public static void SetTestPlayer()
        {
            CurrentPlayer = new Player(TestPlayerID) { playerName = "Test" };
        }

        /// <summary>The IDs of the players saved on this device.</summary>
        public static IList<long> GetAllLocalPlayerIDs()
        {
            DataStorage storage = DataStorage.Instance;
            return storage.GetPlayerIDs().Where(id => storage.GetPlayerGameFile(id, Player.DataFileName).Exists).ToList();
        }

        /// <summary>An ID for a player the server has not registered: below the test player's and every ID here.</summary>
        public static long GetUniqueTempPlayerID()
        {
            return Math.Min(TestPlayerID, DataStorage.Instance.GetPlayerIDs().DefaultIfEmpty(0).Min()) - 1;
        }

        /// <summary>
        /// Saves a new player in the current user's group; a user of the servers also registers it
        /// there, in the given groups.
        /// </summary>
        public static void RegisterNewPlayer(Player player, List<long> groupIDs, RegistrationCallback callback)
        {
            player.SaveLocalData();
            User user = UserHandler.Instance.CurrentUser;
            user.CurrentGroup.AddPlayer(player);
            user.CurrentGroup.SaveToFile();
            if (GameSettings.onlineSettings.useServers && !user.isLocal)
                Register(player, player.playerID, player.ResearchCode, groupIDs, callback);
            else
                callback(ZalnenorStatusCode.OK, player, player.playerID, player.playerID);
        }

        /// <summary>Registers a player kept on this device so far with the server.</summary>
        public static void RegisterLocalPlayer(Player player, long oldPlayerID, string researchCode, RegistrationCallback callback)
        {
            Register(player, oldPlayerID, researchCode, new List<long>(), callback);
        }

        static void Register(Player player, long oldPlayerID, string researchCode, List<long> groupIDs, RegistrationCallback callback)
        {
            GameServer.Instance.QueueNetworkCall(() => GameServer.Instance.RegisterPlayer(player, researchCode, groupIDs,
                (result, newPlayerID) => callback(result, player, oldPlayerID, newPlayerID)), 5);
        }

        /// <summary>Sends the player's data to the server (all of it, or what is unsent); sent gets the player after the answer.</summary>
        public static void SendPlayerData(Player player, bool sendAll, Action<Player> sent)
        {
            GameServer.Instance.QueueNetworkCall(() => GameServer.Instance.SendPlayerData(player, sendAll, result =>
            {
                if (result == ZalnenorStatusCode.OK) player.unsynchedGameData = false;
                sent?.Invoke(player);
            }), 10);
        }

        /// <summary>Loads the player's game state from the server; loaded gets whether it succeeded.</summary>
        public static void LoadGameStateFromServer(Player player, Action<float> progress, Action<bool> loaded)
        {
            GameServer.Instance.QueueNetworkCall(() => GameServer.Instance.LoadGameState(player, progress,
                result => loaded(result == ZalnenorStatusCode.OK)), 10);
        }

        /// <summary>Deletes the player's files, takes it out of the current user's group and tells the listeners.</summary>
        public static void DeletePlayer(Player player)
        {
            Directory.Delete(DataStorage.Instance.GetPlayerGameFile(player.playerID, Player.DataFileName).DirectoryName, true);
            PlayerGroup group = UserHandler.Instance.CurrentUser.CurrentGroup;
            group.RemovePlayer(player);
            group.SaveToFile();
            PlayerDeletedEvent?.Invoke(player);
        }
    }
}
