using System.Collections.Generic;
using System.IO;
using QuateVia.game;
using UnityEngine;

namespace QuateVia.files
{
    /// <summary>
    /// Where the game keeps its files: a folder per game ID under Application.persistentDataPath,
    /// with a folder per player and per user.
    /// </summary>
    public class DataStorage
    {
        public static DataStorage Instance { get; private set; }

        public readonly string root;

        DataStorage(LaunchConfig config)
        {
            root = Path.Combine(Application.persistentDataPath, config.gameID.ToString());
        }

        public static void CreateInstance(LaunchConfig config)
        {
            Instance = new DataStorage(config);
        }

        public FileInfo GetPlayerGameFile(long playerID, string fileName)
        {
            return GetFile("players", playerID, fileName);
        }

        public FileInfo GetUserGameFile(long userID, string fileName)
        {
            return GetFile("users", userID, fileName);
        }

        /// <summary>The IDs of the players that have a folder here.</summary>
        public List<long> GetPlayerIDs()
        {
            return GetIDs("players");
        }

        /// <summary>The IDs of the users that have a folder here.</summary>
        public List<long> GetUserIDs()
        {
            return GetIDs("users");
        }

        List<long> GetIDs(string kind)
        {
            var ids = new List<long>();
            string folder = Path.Combine(root, kind);
            if (Directory.Exists(folder))
                foreach (string path in Directory.GetDirectories(folder))
                    if (long.TryParse(Path.GetFileName(path), out long id)) ids.Add(id);
            return ids;
        }

        FileInfo GetFile(string kind, long id, string fileName)
        {
            string folder = Path.Combine(root, kind, id.ToString());
            Directory.CreateDirectory(folder);
            return new FileInfo(Path.Combine(folder, fileName));
        }
    }
}
