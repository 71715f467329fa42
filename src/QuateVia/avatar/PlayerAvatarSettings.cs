/*
 * Holds one player's avatar appearance inside a protobuf message and persists it to a per-player
 * file. Hair, clothes and pants colors are stored as prefab IDs and resolved through AvatarColors
 * on every read, while skin is a packed ARGB int. Setters report edits to the base class through
 * Changed, with gender at Normal importance and the rest flagged as not triggering a server save,
 * then raise the same gender and color events the NPC settings expose. Serialize produces the
 * bytes SaveToDisk writes, and LoadFromFile with Deserialize rebuilds an instance from them; file
 * access goes through one static lock, message edits lock the message itself.
 */
using QuateVia.files;
using QuateVia.ZalnenorTools.serialization;
using QuateVia.player;
using QuateVia.Protobuf.Player;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace QuateVia.avatar
{
    [System.Serializable]
    public class PlayerAvatarSettings : ChangeablePlayerData, IAvatarCustomization
    {
        public const short VERSION = 2;
        public const string FILE_NAME = "avatarsettings.proto";

        /// <summary>
        /// Used by LoadFromFile before Deserialize; it starts from an empty message with all fields
        /// at their defaults.
        /// </summary>
        public PlayerAvatarSettings()
        {
        }

        /// <summary>
        /// Static, so reads in LoadFromFile and writes or deletes in SaveToDisk exclude each other
        /// across every instance and player file.
        /// </summary>
        static object avatarFileLock = new object();

        ProtoAvatarSettings protoData = new ProtoAvatarSettings();

        public PlayerAvatarSettings(long playerID, player.Gender gender = player.Gender.boy)
        {
            protoData.playerID = playerID;
            protoData.gender = (byte)gender;
        }

        public override long PlayerID
        {
            get { return protoData.playerID; }
            set 
            {
                // Unlike the appearance setters, changing the ID neither calls Changed nor raises
                // events; it only decides which file GetFile targets when SaveToDisk runs.
                if (value != protoData.playerID)
                {
                    lock (protoData)
                    {
                        protoData.playerID = value;
                    }
                }
            }
        }

        public Gender Gender
        {
            get
            {
                return (Gender)protoData.gender;
            }
            set
            {
                byte genValue = (byte)value;
                // Assigning the current gender is ignored, so it neither marks the data changed
                // nor notifies listeners.
                if (genValue != protoData.gender)
                {
                    protoData.gender = genValue;
                    Changed(DataChangeImportance.Normal);
                    CallOnGenderChange();
                }
            }
        }

        public int HairColorPrefabID
        {
            get { return protoData.hairColorPrefabID; }
            set
            {
                // There is no equality check and no event here; the color event comes from
                // HairColorUnlock, which calls this setter first.
                protoData.hairColorPrefabID = value;

                Changed(DataChangeImportance.DoesNotTriggerSaveToServer);
            }
        }

        public Color HairColor
        {
            // Read-only and recomputed from the stored ID on each access, so hair color changes
            // only through HairColorUnlock.
            get { return AvatarColors.GetColor(HairColorPrefabID, AvatarColors.DEFAULT_HAIR_COLOR_IDS[0]); }
        }

        public ColorUnlock HairColorUnlock
        {
            get { return AvatarColors.GetColorUnlock(HairColorPrefabID, AvatarColors.DEFAULT_HAIR_COLOR_IDS[0]); }
            // The ID is stored and Changed is called before listeners fire, so a listener reading
            // HairColor already sees the new color.
            set { HairColorPrefabID = value.prefabID; CallOnColorChange(); }
        }

        public Color SkinColor
        {
            // Stored as a signed int and cast back to uint, so ARGB values above int.MaxValue come
            // back negative on disk but round-trip unchanged. Unset (0) gives the NPCs' default skin.
            get { return protoData.skinColor == 0 ? new Color32(208, 169, 98, 255) : ColorExtensions.ARGBUIntToColor((uint)protoData.skinColor); }
            set
            {
                // A color that packs to 0 reads back as the default skin, not as itself.
                protoData.skinColor = (int)ColorExtensions.ColorToARGBUInt(value);

                Changed(DataChangeImportance.DoesNotTriggerSaveToServer);
                CallOnColorChange();
            }
        }

        public int ClothesColorPrefabID
        {
            get
            {
                return protoData.clothesColorPrefabID;
            }
            set
            {
                protoData.clothesColorPrefabID = value;

                Changed(DataChangeImportance.DoesNotTriggerSaveToServer);
            }
        }

        public Color ClothesColor
        {
            get { return AvatarColors.GetColor(ClothesColorPrefabID, AvatarColors.DEFAULT_CLOTHES_COLOR_IDS[0]); }
        }

        public ColorUnlock ClothesColorUnlock
        {
            get { return AvatarColors.GetColorUnlock(ClothesColorPrefabID, AvatarColors.DEFAULT_CLOTHES_COLOR_IDS[0]); }
            set { ClothesColorPrefabID = value.prefabID; CallOnColorChange(); }
        }

        public int PantsColorPrefabID
        {
            get
            {
                return protoData.pantsColorPrefabID;
            }
            set
            {
                protoData.pantsColorPrefabID = value;
                Changed(DataChangeImportance.DoesNotTriggerSaveToServer);
            }
        }

        public Color PantsColor
        {
            get { return AvatarColors.GetColor(PantsColorPrefabID, AvatarColors.DEFAULT_CLOTHES_COLOR_IDS[0]); }
        }

        public ColorUnlock PantsColorUnlock
        {
            get { return AvatarColors.GetColorUnlock(PantsColorPrefabID, AvatarColors.DEFAULT_CLOTHES_COLOR_IDS[0]); }
            set { PantsColorPrefabID = value.prefabID; CallOnColorChange(); }
        }

        public List<int> EquippedItems
        {
            // Returns the live message list, which is null until EquipItem first creates it;
            // editing it directly skips Changed.
            get { return protoData.equippedItems; }
        }

        #region natural event overrides

        public event BaseAvatar.AvatarChangedListener genderChangedListener;
        protected void CallOnGenderChange()
        {
            if (genderChangedListener != null)
            {
                genderChangedListener(true);
            }
        }

        public event BaseAvatar.AvatarChangedListener colorChangedListener;
        protected void CallOnColorChange()
        {
            if (colorChangedListener != null)
            {
                colorChangedListener(true);
            }
        }

        #endregion


        public override string ToString()
        {
            return string.Format("[PlayerAvatarSettings: PlayerID={0}, Gender={1}, HairColorPrefabID={2}, SkinColor={3}, ClothesColorPrefabID={4}, PantsColorPrefabID={5}, EquippedItems={6}]", PlayerID, Gender, HairColorPrefabID, SkinColor, ClothesColorPrefabID, PantsColorPrefabID, EquippedItems.ListToString(","));
        }


        public static PlayerAvatarSettings LoadFromFile(long playerID)
        {
            // Returns fresh defaults instead of null, unlike the FileInfo overload when no usable
            // file exists.
            if (playerID == 0) // avoid attempts to load for demo player
            {
                return new PlayerAvatarSettings(playerID);
            }
            var file = GetFile(playerID);
            return LoadFromFile(file);
        }
        /// <summary>
        /// Load the avatar settings from the given file.
        /// </summary>
        /// <returns>The loaded settings, or null.</returns>
        public static PlayerAvatarSettings LoadFromFile(FileInfo file)
        {
            // A missing or zero-length file yields null, leaving the caller to create defaults.
            if (file.Exists && file.Length > 0)
            {
                try
                {
                    byte[] data = null;
                    lock (avatarFileLock)
                    {
                        // Only the read is locked; deserializing happens on the new private
                        // instance outside the lock.
                        data = FileOperations.ReadBinaryFileBytesAuto(file);
                    }
                    var psdata = new PlayerAvatarSettings();
                    psdata.Deserialize(data);
                    return psdata;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    var backupFileName = FileOperations.GetBakFileName(file.FullName);
                    Debug.LogError(string.Format("Failed to load avatar settings, renaming {0} to {1}", file.FullName, backupFileName));
                    // Renaming the bad file means the next load finds nothing and returns null
                    // instead of failing again; if the move itself throws, that exception leaves
                    // this method.
                    file.MoveTo(backupFileName);
                }
            }

            return null;
        }

        /// <summary>
        /// Save the data to disk.
        /// </summary>
        public override void SaveToDisk(byte[] bytes)
        {
            try
            {
                var file = GetFile(protoData.playerID);
                
                lock (avatarFileLock)
                {

                    // Null or empty bytes mean no data: the file is deleted rather than written
                    // empty, and Refresh updates the cached FileInfo state.
                    if (bytes == null || bytes.Length <= 0)
                    {
                        if (file.Exists)
                        {
                            file.Delete();
                            file.Refresh();
                        }
                    }
                    else
                    {
                        FileOperations.WriteBinaryFileAuto(bytes, file, FileOperations.DefaultFileFlags);
                    }
                }

            }
            catch (DiskFullException dfe)
            {
                // Every failure is logged and swallowed, so saving never throws to the caller;
                // only an unhandled disk-full error also raises the disk space warning.
                if (!dfe.handled)
                {
                    Debug.LogException(dfe);
                    Ekapeli.EkapeliInstance.DiskSpaceWarning();
                }
                else
                    Debug.LogWarning("Disk full - failed to save player avatar settings");
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public void Deserialize(byte[] bytes)
        {
            // Null or empty input keeps the current message, and a null result is replaced by an
            // empty one, so protoData is never null afterwards.
            if (bytes != null && bytes.Length > 0)
                protoData = ProtoSerializer.DeserializeProtoObject<ProtoAvatarSettings>(bytes);

            if (protoData == null)
                protoData = new ProtoAvatarSettings();
        }

        public override byte[] Serialize()
        {
            // Locks the same object that the PlayerID and equip edits lock, so the list or ID
            // cannot change mid-serialization.
            lock (protoData)
            {
                return ProtoSerializer.SerializeProtoObject(protoData);
            }
        }

        public static FileInfo GetFile(long playerID)
        {
            return DataStorage.Instance.GetPlayerGameFile(playerID, FILE_NAME);
        }

        internal void UnEquipItem(int itemID)
        {
            // With no list there is nothing to remove, and Changed is not called.
            if (protoData.equippedItems == null)
            {
                // Not initialized. This can happen if the game exited before this player made any changes
                return;
            }

            lock (protoData)
            {
                // Remove drops one occurrence, and EquipItem never adds duplicates, so this clears
                // the item; Changed runs even when the item was not equipped.
                protoData.equippedItems.Remove(itemID);
            }

            Changed(DataChangeImportance.DoesNotTriggerSaveToServer);
        }

        internal void EquipItem(int itemID)
        {
            // The list is created lazily, and the Contains check keeps equipping idempotent:
            // equipping 7 twice stores 7 once and calls Changed once.
            if (protoData.equippedItems == null)
                protoData.equippedItems = new List<int>();

            if (!protoData.equippedItems.Contains(itemID))
            {
                lock (protoData)
                {
                    protoData.equippedItems.Add(itemID);
                }

                Changed(DataChangeImportance.DoesNotTriggerSaveToServer);
            }
        }

        internal bool IsEquipped(int itemID)
        {
            return protoData.equippedItems != null && protoData.equippedItems.Contains(itemID);
        }

        public ZalnenorSerializableID GetSerializableID()
        {
            return ZalnenorSerializableID.AvatarSettings;
        }
    }
}
