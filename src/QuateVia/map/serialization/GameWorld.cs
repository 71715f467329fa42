/*
 * Tracks registered map objects by scene ID and stores the changeable ones for each world in the
 * player's progress as one flat binary stream. Objects add themselves through RegisterObject when
 * they wake. LoadContent is then called with the world name to replay the stream, and SaveContent
 * rebuilds the stream from the registry. Each record is a 32-bit ID and a type byte, followed,
 * unless the type is Deleted, by a 32-bit length and that many data bytes. The static Instance is
 * the GameWorld that last woke, or a scene search when none is cached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using QuateVia.player;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace QuateVia.map.serialization
{
    /// <summary>
    /// Registry entry pairing an object with the record type it saves as; Deleted entries carry a
    /// null object.
    /// </summary>
    [Serializable]
    public struct IdentifiableObjectInfo
    {
        public MapObjectType mapObjectType;
        public IdentifiableMapObject identifiableObject;

        public IdentifiableObjectInfo(MapObjectType mapObjectType, IdentifiableMapObject identifiableObject)
        {
            this.mapObjectType = mapObjectType;
            this.identifiableObject = identifiableObject;
        }

        public bool IsDynamic
        {
            // Relies on enum order: Dynamic and every type with a larger value count as dynamic.
            get { return mapObjectType >= MapObjectType.Dynamic; }
        }
    }

    public class GameWorld : MonoBehaviour
    {
        private static GameWorld _instance;

        public bool debugLogging;

        /// <summary>
        /// Object IDs in the editor scene/prefab.
        /// </summary>
        public Dictionary<int, IdentifiableObjectInfo> sceneObjects = new Dictionary<int, IdentifiableObjectInfo>();

        /// <summary>
        /// Can be used to use use random consistently outside the class.
        /// </summary>
        public System.Random random { get; set; }

        /// <summary>
        /// Key of this world's save in progress. LoadContent sets it and SaveContent and DeleteSave
        /// use it, so LoadContent must run first.
        /// </summary>
        private string worldName;

        /// <summary>
        /// The search result is not cached, so until Awake runs, every call searches the scenes
        /// again.
        /// </summary>
        private static GameWorld Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }
                return FindObjectOfType<GameWorld>();
            }
        }

        private void Awake()
        {
            _instance = this;
        }

        private void OnDestroy()
        {
            // Clearing lets Instance fall back to a search once this world is gone.
            _instance = null;
        }

        public void LoadContent(string worldName)
        {
            this.worldName = worldName;

            byte[] worldSave = null;
            // A missing save stays null, and null or empty data returns early, so a first visit
            // keeps the scene as authored.
            worldSave = PlayerHandler.CurrentPlayer.progress.GetFromDictionary(ProgressID.GameWorld, worldName, worldSave);

            if (worldSave == null || worldSave.Length <= 0)
            {
                return;
            }

            // Child and parent ID pairs, resolved only after the whole stream is read.
            var parentSceneObjectsTofix = new List<Tuple<int, int>>();

            using (MemoryStream ms = new MemoryStream(worldSave, 0, worldSave.Length))
            using (BinaryReader reader = new BinaryReader(ms))
            {
                long dataLen = ms.Length;
                // Records are read back to back until the stream ends; a record cut short in its
                // ID, type or length makes BinaryReader throw EndOfStreamException.
                while (ms.Position < dataLen)
                {
                    // Type and ID:
                    int objectID = reader.ReadInt32();
                    var objType = (MapObjectType)reader.ReadByte();

                    // Destroys the registered object, if any, at the end of the frame.
                    // DeleteObject keeps a Deleted entry for scene objects, so the next save
                    // writes the deletion again.
                    if (objType == MapObjectType.Deleted)
                    {
                        IdentifiableMapObject existingObject = FindObjectByID(objectID, sceneObjects);
                        if (existingObject != null)
                        {
                            Destroy(existingObject.gameObject);

                        }
                        DeleteObject(objectID, sceneObjects);
                    }
                    else
                    {
                        // Data length and data:
                        var dataSize = reader.ReadInt32();
                        // Every non-deleted record carries data, so a zero or negative length
                        // stops the load.
                        if (dataSize <= 0)
                        {
                            throw new IOException("Invalid data length");
                        }
                        byte[] bytes = reader.ReadBytes(dataSize);

                        SaveableMapObject mapObject = null;

                        switch (objType)
                        {
                            // Search for the scene object
                            case MapObjectType.Saveable:
                                // A Saveable record with no matching object is skipped with a
                                // warning; its bytes are already consumed, so the next record
                                // still reads aligned.
                                mapObject = (SaveableMapObject)FindObjectByID(objectID, sceneObjects);
                                if (mapObject == null)
                                {
                                    Debug.LogWarning("Could not find scene object " + objectID);
                                    continue;
                                }
                                mapObject.Deserialize(bytes);
                                break;
                            // Create a dynamic object, since there were no scene objects found with the ID
                            case MapObjectType.Dynamic:
                                mapObject = DynamicMapObject.LoadObject(bytes);
                                break;
                            default:
                                throw new IOException("Unsupported type " + objType);
                        }

                        // Zero means no parent.
                        if (mapObject.parentSceneObjectID != 0)
                        {
                            parentSceneObjectsTofix.Add(new Tuple<int, int>(mapObject.sceneObjectID, mapObject.parentSceneObjectID));
                        }

                    }
                }
            }

            // Because of the way the world content is serialized, the parents might not be
            // loaded when their child is accessed. To fix this issue we use the temporary list of info
            // to apply new parents.
            for (int i = 0; i < parentSceneObjectsTofix.Count; i++)
            {
                Tuple<int, int> child = parentSceneObjectsTofix[i];
                IdentifiableMapObject childObject = FindObjectByID(child.First, sceneObjects);
                IdentifiableMapObject parentObject = FindObjectByID(child.Second, sceneObjects);
                // With worldPositionStays false, the child keeps its local position, rotation and
                // scale relative to the new parent.
                childObject.transform.SetParent(parentObject.transform, false);
            }
        }

        /// <summary>
        /// Uses the current instance's registry when none is passed; returns null for unknown IDs
        /// and for Deleted entries, which hold no object.
        /// </summary>
        public static IdentifiableMapObject FindObjectByID(int sceneObjectID, Dictionary<int, IdentifiableObjectInfo> registeredSceneObjects = null)
        {
            if (registeredSceneObjects == null)
            {
                registeredSceneObjects = Instance.sceneObjects;
            }

            if (registeredSceneObjects.ContainsKey(sceneObjectID))
            {
                return registeredSceneObjects[sceneObjectID].identifiableObject;
            }
            return null;
        }

        public void SaveContent()
        {
            List<int> deletedKeys = null;

            using (var ms = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(ms))
            {
                // Removals are collected and applied after the loop, because a Dictionary can't
                // change while it is enumerated.
                foreach (KeyValuePair<int, IdentifiableObjectInfo> entry in sceneObjects)
                {
                    int objectID = entry.Key;
                    var info = entry.Value;

                    // Scene objects might be destroyed. 
                    // Add ID to delete list that will be applied when all the values are serialized.
                    IdentifiableMapObject mapObject = info.identifiableObject;
                    // Identifiable entries match neither branch below and write nothing, since
                    // they only carry an ID.
                    MapObjectType objType = info.mapObjectType;
                    // A destroyed dynamic object compares equal to null through Unity's overload;
                    // it gets no record and leaves the registry, so it is not recreated on load.
                    if (mapObject == null && info.IsDynamic)
                    {
                        if (deletedKeys == null)
                        {
                            deletedKeys = new List<int>();
                        }

                        deletedKeys.Add(objectID);
                    }

                    // Only save objects with possible states
                    else if (objType != MapObjectType.Identifiable)
                    {
                        // Objects with identical ID should be always of the same type
                        writer.Write(objectID);
                        // The type byte tells LoadContent how to read the record; Deleted entries
                        // end right after it.
                        writer.Write((byte)objType);

                        if (objType == MapObjectType.Deleted)
                        {
                            continue;
                        }

                        var saveableMapObject = (SaveableMapObject)mapObject;
                        byte[] objData = saveableMapObject.Serialize();
                        // Length prefix, then raw bytes; e.g. 5 data bytes make a 14-byte record:
                        // 4 for ID, 1 for type, 4 for length and 5 for data.
                        writer.Write(objData.Length);
                        writer.Write(objData);
                    }
                }

                // Replaces this world's whole entry in progress with the new stream.
                PlayerHandler.CurrentPlayer.progress.PutToDictionary(ProgressID.GameWorld, worldName, ms.ToArray());

                if (deletedKeys != null)
                {
                    for (int i = 0; i < deletedKeys.Count; i++)
                    {
                        sceneObjects.Remove(deletedKeys[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Register an object dynamically (i.e. at runtime outside of the scene editor).
        /// Call this as early as possible so that when loading the ID is already registered.
        /// </summary>
        /// <returns> If the registering was changed. </returns>
        internal static bool RegisterObject(MonoBehaviour obj, ref int sceneObjectID, IdentifiableObjectInfo info, Dictionary<int, IdentifiableObjectInfo> registeredSceneObjects = null)
        {
            // An ID of 0, or one already in the registry, is replaced even when the existing entry
            // is this same object. The new value goes back through ref, so the caller's field
            // keeps it.
            bool didChanging = false;
            if (registeredSceneObjects == null)
            {
                registeredSceneObjects = Instance.sceneObjects;
            }

            // Make sure we don't already have an object with the same ID
            if (sceneObjectID == 0 || registeredSceneObjects.ContainsKey(sceneObjectID))
            {
                if (sceneObjectID == 0)
                {
                    Debug.Log(string.Format("Registering new scene object ID for object {0}", obj), obj);
                }
                else
                {
                    Debug.LogWarning(string.Format("GameObject {0} scene ID {1} is already reserved, registering new ID", obj, sceneObjectID), obj);
                }

                // Reserve a new ID at random, because we don't know what order the GameObjects come on initialization
                do
                {
                    // Random.Range excludes its upper bound, so Int32.MaxValue is never drawn;
                    // drawing repeats until the ID is non-zero and free.
                    sceneObjectID = Random.Range(Int32.MinValue, Int32.MaxValue);
                } while (sceneObjectID == 0 || registeredSceneObjects.ContainsKey(sceneObjectID));
                didChanging = true;
            }

            registeredSceneObjects[sceneObjectID] = info;

            return didChanging;
        }

        private static void DeleteObject(int sceneObjectID, Dictionary<int, IdentifiableObjectInfo> objectsDic = null)
        {
            // Zero is the unassigned ID, so it names no object.
            if (sceneObjectID == 0)
            {
                throw new ArgumentException("Object ID cannot be 0");
            }

            if (objectsDic == null)
            {
                objectsDic = Instance.sceneObjects;
            }

            IdentifiableObjectInfo info;
            if (objectsDic.ContainsKey(sceneObjectID))
            {
                info = objectsDic[sceneObjectID];

                // Originally dynamic objects are not added into scene objects,
                // so we can just remove 'em from the dictionary
                if (info.IsDynamic)
                {
                    objectsDic.Remove(sceneObjectID);
                    return;
                }
            }

            // Add an empty entry to signal deletion
            info = new IdentifiableObjectInfo(MapObjectType.Deleted, null);

            // Scene objects and unknown IDs get a Deleted marker; SaveContent writes it as an
            // ID-and-type record on every save.
            objectsDic[sceneObjectID] = info;

        }

        public void DeleteSave()
        {
            Dictionary<string, byte[]> worldSaves = null;
            worldSaves = PlayerHandler.CurrentPlayer.progress.GetSetting(ProgressID.GameWorld, worldSaves);

            // Works only after LoadContent has set worldName. The whole GameWorld dictionary is
            // read, this world's key is removed and the dictionary is written back.
            if (worldSaves != null && worldName != null && worldSaves.ContainsKey(worldName))
            {
                worldSaves.Remove(worldName);
                PlayerHandler.CurrentPlayer.progress.SetSetting(ProgressID.GameWorld, worldSaves, DataChangeImportance.Normal);
            }
        }
    }
}
