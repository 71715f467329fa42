using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProtoBuf;
using QuateVia.files;
using QuateVia.player;
using QuateVia.ZalnenorTools.serialization;

namespace QuateVia.user
{
    /// <summary>
    /// A user's group of players, saved in the user's folder as its name and player IDs.
    /// </summary>
    [ProtoContract]
    public class PlayerGroup
    {
        const string FileName = "PlayerGroup";

        [ProtoMember(1)]
        public string groupName = "";
        [ProtoMember(2)]
        List<long> playerIDs = new List<long>();

        long userID;
        readonly List<Player> players = new List<Player>();

        public IEnumerable<Player> iterablePlayers { get { return players; } }

        public int count { get { return players.Count; } }

        public void AddPlayer(Player player)
        {
            if (!players.Contains(player)) players.Add(player);
        }

        public void RemovePlayer(Player player)
        {
            players.Remove(player);
        }

        public Player GetPlayer(long playerID)
        {
            return players.Find(p => p.playerID == playerID);
        }

        public void SaveToFile()
        {
            playerIDs = players.Select(p => p.playerID).ToList();
            ZalnenorSerializer.SerializeToBinaryFileAuto(this, GetFile(userID));
        }

        /// <summary>The user's saved group with its players that are saved here; empty when none is saved.</summary>
        public static PlayerGroup Load(long userID)
        {
            PlayerGroup group = Read(userID) ?? new PlayerGroup();
            group.userID = userID;
            foreach (long id in group.playerIDs)
                if (DataStorage.Instance.GetPlayerGameFile(id, Player.DataFileName).Exists) group.players.Add(PlayerHandler.LoadPlayer(id));
            return group;
        }

        /// <summary>The IDs of the players in the saved groups of all users here.</summary>
        public static List<long> GetAllPlayerIDsInGroups()
        {
            return DataStorage.Instance.GetUserIDs().SelectMany(id => Read(id)?.playerIDs ?? new List<long>()).ToList();
        }

        static PlayerGroup Read(long userID)
        {
            FileInfo file = GetFile(userID);
            return file.Exists ? ZalnenorSerializer.DeserializeBinaryFileAuto<PlayerGroup>(file) : null;
        }

        static FileInfo GetFile(long userID)
        {
            return DataStorage.Instance.GetUserGameFile(userID, FileName);
        }
    }
}
