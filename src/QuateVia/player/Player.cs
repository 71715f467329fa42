using System;
using System.IO;
using QuateVia.avatar;
using QuateVia.files;
using QuateVia.Protobuf.User;
using QuateVia.ZalnenorTools.serialization;

namespace QuateVia.player
{
    /// <summary>
    /// A player: name and progress, saved in the player's own folder.
    /// </summary>
    public class Player
    {
        const string DataFileName = "player.dat";

        public long playerID;
        public string playerName { get; set; }
        public DateTime createdTimeStamp = DateTime.Now;
        public readonly PlayerProgress progress;
        public readonly PlayedLevels playedLevels;
        public readonly PlayerColors avatarColors;
        /// <summary>True while changes wait to be sent to the server.</summary>
        public bool unsynchedGameData;

        PlayerAvatarSettings loadedAvatarSettings;
        /// <summary>The player's avatar look, read from its file on first use (fresh when none is saved).</summary>
        public PlayerAvatarSettings avatarSettings
        {
            get { return loadedAvatarSettings ?? (loadedAvatarSettings = PlayerAvatarSettings.LoadFromFile(playerID) ?? new PlayerAvatarSettings(playerID)); }
        }

        public Player(long playerID)
        {
            this.playerID = playerID;
            progress = new PlayerProgress(this);
            playedLevels = new PlayedLevels(progress);
            avatarColors = new PlayerColors(progress);
        }

        /// <summary>Reads the player's saved data, if any.</summary>
        public void LoadLocalData()
        {
            FileInfo file = DataStorage.Instance.GetPlayerGameFile(playerID, DataFileName);
            if (!file.Exists) return;
            ProtoPlayer saved = ProtoSerializer.DeserializeProtoObject<ProtoPlayer>(File.ReadAllBytes(file.FullName));
            playerName = saved.playerName;
            createdTimeStamp = new DateTime(saved.createdTicks);
            progress.Load(saved.progress);
        }

        /// <summary>Saves the player; the test player is never saved.</summary>
        public void SaveLocalData()
        {
            if (playerID == PlayerHandler.TestPlayerID) return;
            var saved = new ProtoPlayer { playerID = playerID, playerName = playerName, createdTicks = createdTimeStamp.Ticks, progress = progress.Save() };
            File.WriteAllBytes(DataStorage.Instance.GetPlayerGameFile(playerID, DataFileName).FullName, ProtoSerializer.SerializeProtoObject(saved));
        }

        internal void DataChanged(DataChangeImportance importance)
        {
            if (importance == DataChangeImportance.Normal) unsynchedGameData = true;
            SaveLocalData();
        }
    }
}
