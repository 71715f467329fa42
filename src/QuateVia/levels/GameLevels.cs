using System;
using System.Collections.Generic;
using QuateVia.game;
using QuateVia.ingame;
using UnityEngine;

namespace QuateVia.levels
{
    /// <summary>
    /// The game's level list, read from a levels resource file: one level a line, its fields
    /// separated by ';': the full name, the IngameModule, then the content lines, e.g.
    /// "Practice:Temple 1;TempleGame;worm;apple;sun". Blank lines and lines starting with '#'
    /// are skipped.
    /// </summary>
    public class GameLevels
    {
        public static string LevelsResourcePath { get; set; } = "levels/levels.txt";

        public static GameLevels Instance { get; private set; }

        public readonly List<GameLevel> levels = new List<GameLevel>();

        /// <summary>Reads the level list from LevelsResourcePath.</summary>
        public static void CreateInstance()
        {
            Instance = new GameLevels();
            List<string[]> lines = ResourceList.Instance.GetDataLines(LevelsResourcePath);
            if (lines == null)
            {
                Debug.LogError("No levels file " + LevelsResourcePath);
                return;
            }
            foreach (string[] fields in lines) Instance.levels.Add(ParseLevel(fields));
        }

        /// <summary>
        /// A level with the defaults of its module and of the running game's profile.
        /// </summary>
        private static GameLevel ParseLevel(string[] fields)
        {
            GameLevel level = new GameLevel(fields[0].Trim());
            level.settings.SetBaseSettings((IngameModule)Enum.Parse(typeof(IngameModule), fields[1].Trim()));
            level.settings.SetGameSettings(LaunchConfig.Instance.gameID);
            level.settings.trialSettings.soundFolder = GameSettings.defaultSoundFolder;
            for (int i = 2; i < fields.Length; i++)
            {
                level.contentRawData.Add(fields[i].Trim());
            }
            return level;
        }
    }
}
