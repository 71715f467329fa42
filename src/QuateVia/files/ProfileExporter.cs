using System;
using System.IO;
using QuateVia.player;
using UnityEngine;

namespace QuateVia.files
{
    /// <summary>
    /// Exports the players' profiles for research: each local player's files are copied into a
    /// folder of the player's ID under exports/&lt;date-time&gt; in the game's data folder.
    /// </summary>
    public static class ProfileExporter
    {
        /// <summary>Exports the profiles; skipExcluded leaves out players excluded from analysis.</summary>
        public static void ExportProfiles(bool skipExcluded)
        {
            DataStorage storage = DataStorage.Instance;
            string folder = Directory.CreateDirectory(Path.Combine(storage.root, "exports", DateTime.Now.ToString("yyyyMMdd-HHmmss"))).FullName;
            foreach (long id in PlayerHandler.GetAllLocalPlayerIDs())
            {
                if (skipExcluded && PlayerHandler.LoadPlayer(id).excludedFromAnalysis) continue;
                string target = Directory.CreateDirectory(Path.Combine(folder, id.ToString())).FullName;
                foreach (FileInfo file in storage.GetPlayerGameFile(id, Player.DataFileName).Directory.GetFiles())
                    file.CopyTo(Path.Combine(target, file.Name), true);
            }
            Debug.Log("Profiles exported to " + folder);
        }
    }
}
