/*
 * Loads a list of sticker records from a text resource once and serves lookups over it. The
 * Instance getter builds and fills the shared object on first access, so callers reach the list
 * through it. Load reads the resource line by line into StickerInfo entries, and GetStickerInfo
 * and ContainsSprite scan that list in order.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Xml.Serialization;

using QuateVia.files;

namespace QuateVia.game
{
    public class StickersMap
    {        
        public const string STICKERS_MAP_FILE_PATH = "Assets/shared/StickerBook/Resources/StickersMap.txt";
        public const string STICKERS_MAP_RES_FILE = "StickersMap";

        /// <summary>
        /// Filled on first use of Instance; Load is public, so calling it again replaces stickers
        /// with a fresh list.
        /// </summary>
        private static StickersMap _instance;
        public List<StickerInfo> stickers { get; private set; }

        public static StickersMap Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new StickersMap();
                    _instance.Load();
                }

                return _instance;
            }
        }

        public void Load()
        {
            TextAsset textAsset = Resources.Load(STICKERS_MAP_RES_FILE) as TextAsset;
            // When the resource is missing, stickers becomes an empty list instead of staying
            // null, so the lookups below scan nothing instead of throwing.
            if (textAsset != null)
            {
                List<string> lines = FileOperations.ReadTextLinesList(textAsset.bytes, true);
                stickers = new List<StickerInfo>(lines.Count);
                for (int i = 0; i < lines.Count; i++)
                {
                    string l = lines[i].Trim();
                    // Lines that are empty after trimming add no entry.
                    if (l.Length <= 0) continue;
                    
                    StickerInfo stickerInfo = StickerInfo.Parse(lines[i]);
                    stickers.Add(stickerInfo);
                }
            }
            else
            {
                stickers = new List<StickerInfo>();
            }
            // The asset is unloaded once its bytes have been parsed.
            if (textAsset != null)
                Resources.UnloadAsset(textAsset);
        }

        /// <summary>
        /// Returns the first entry whose stickerID matches and throws ArgumentException when none
        /// does, so callers must pass an ID that exists.
        /// </summary>
        public StickerInfo GetStickerInfo(int prefabID)
        {
            for (int i = 0; i < stickers.Count; i++)
            {
                StickerInfo stickerInfo = stickers[i];
                if (stickerInfo.stickerID == prefabID) return stickerInfo;
            }

            throw new System.ArgumentException("Sticker ID " + prefabID + " not found");
        }

        /// <summary>
        /// Exact, case-sensitive match on the sprite name; returns false for an empty list.
        /// </summary>
        public bool ContainsSprite(string spriteName)
        {
            for (int i = 0; i < stickers.Count; i++)
            {
                if (stickers[i].spriteName == spriteName) return true;
            }
            return false;
        }
    }
}
