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
        internal const string DataFileName = "player.dat";

        public long playerID;
        public string playerName { get; set; }
        public DateTime createdTimeStamp = DateTime.Now;
        public readonly PlayerProgress progress;
        public readonly PlayedLevels playedLevels;
        public readonly PlayerColors avatarColors;
        /// <summary>True while changes wait to be sent to the server.</summary>
        public bool unsynchedGameData;
        /// <summary>The PIN asked before the player is chosen; none when empty.</summary>
        public string passCode;
        /// <summary>Research use: the code given at registration, and whether the player's data is left out.</summary>
        public string ResearchCode;
        public bool excludedFromAnalysis;
        public Gender gender { get; set; }
        /// <summary>What the server last told of the player's data (offline: nothing).</summary>
        public int CurrentKnownServerDataVersion;
        public DateTime CurrentKnownServerDataTimeStamp;
        public DateTime LoadedServerDataTimeStamp;
        /// <summary>The player's saved progress as the player lists show it; null until read.</summary>
        public PlayerProgress progressOverview;
        /// <summary>The picture of the player's avatar; made again while missing.</summary>
        public UnityEngine.Texture2D Thumbnail;

        PlayerAvatarSettings loadedAvatarSettings;
        /// <summary>The player's avatar look, read from its file on first use (fresh when none is saved).</summary>
        public PlayerAvatarSettings avatarSettings
        {
            get { return loadedAvatarSettings ?? (loadedAvatarSettings = PlayerAvatarSettings.LoadFromFile(playerID) ?? new PlayerAvatarSettings(playerID)); }
        }

        /// <summary>Temporary IDs (below zero) are those of players the server has not registered.</summary>
        public bool IsRegistered { get { return playerID > 0; } }

        public bool ThumbnailNeedsUpdating { get { return Thumbnail == null; } }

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
            ProtoPlayer saved = ReadSaved();
            if (saved == null) return;
            playerName = saved.playerName;
            createdTimeStamp = new DateTime(saved.createdTicks);
            passCode = saved.passCode;
            ResearchCode = saved.researchCode;
            excludedFromAnalysis = saved.excludedFromAnalysis;
            gender = saved.gender;
            progress.Load(saved.progress);
        }

        /// <summary>Reads the avatar look again from its file on next use.</summary>
        public void LoadLocalAvatarSettings()
        {
            loadedAvatarSettings = null;
        }

        /// <summary>Reads the saved progress into progressOverview; a player with none saved gets an
        /// empty one when createIfMissing.</summary>
        public void LoadLocalProgressOverview(bool createIfMissing)
        {
            ProtoPlayer saved = ReadSaved();
            if (saved == null && !createIfMissing) return;
            progressOverview = new PlayerProgress(this);
            if (saved != null) progressOverview.Load(saved.progress);
        }

        public bool HasUnsynchedGameData()
        {
            return unsynchedGameData;
        }

        /// <summary>Whether logs (with the full logs when asked) wait to be sent; no logs are kept
        /// on the device, so none wait.</summary>
        public bool HasUnSynchedLogs(bool fullLogs)
        {
            return false;
        }

        ProtoPlayer ReadSaved()
        {
            FileInfo file = DataStorage.Instance.GetPlayerGameFile(playerID, DataFileName);
            return file.Exists ? ZalnenorSerializer.DeserializeBinaryFileAuto<ProtoPlayer>(file) : null;
        }

        /// <summary>Saves the player; the test player is never saved.</summary>
        public void SaveLocalData()
        {
            if (playerID == PlayerHandler.TestPlayerID) return;
            var saved = new ProtoPlayer { playerID = playerID, playerName = playerName, createdTicks = createdTimeStamp.Ticks, progress = progress.Save(),
                passCode = passCode, researchCode = ResearchCode, excludedFromAnalysis = excludedFromAnalysis, gender = gender };
            ZalnenorSerializer.SerializeToBinaryFileAuto(saved, DataStorage.Instance.GetPlayerGameFile(playerID, DataFileName));
        }

        internal void DataChanged(DataChangeImportance importance)
        {
            if (importance == DataChangeImportance.Normal) unsynchedGameData = true;
            SaveLocalData();
        }
    }
}
