using System.Collections.Generic;
using UnityEngine;

namespace QuateVia.levels
{
    /// <summary>
    /// The game's level list, read from a levels resource file: one level a line; blank lines and
    /// lines starting with '#' are skipped.
    /// </summary>
    public class GameLevels
    {
        public static string LevelsResourcePath { get; set; } = "levels/levels.txt";

        public static GameLevels Instance { get; private set; }

        public readonly List<string> levelLines = new List<string>();

        /// <summary>Reads the level list from LevelsResourcePath.</summary>
        public static void CreateInstance()
        {
            Instance = new GameLevels();
            TextAsset file = Resources.Load<TextAsset>(LevelsResourcePath);
            if (file == null)
            {
                Debug.LogError("No levels file " + LevelsResourcePath);
                return;
            }
            foreach (string line in file.text.Split('\n'))
            {
                string l = line.Trim();
                if (l.Length > 0 && !l.StartsWith("#")) Instance.levelLines.Add(l);
            }
        }
    }
}
