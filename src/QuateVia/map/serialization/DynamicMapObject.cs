/*
 * Saves and restores map objects created at runtime from Resources prefabs. Serialize writes the
 * prefab path and the object's GameObject data into a protobuf message. LoadObject reads that
 * message back and either updates the object already registered under its ID or loads the prefab
 * and instantiates it, applying the data before the copy becomes active. The string overload of
 * Instantiate is the runtime spawn path, and it records the prefab path so the object can be saved
 * later.
 */
using System;
using System.IO;
using QuateVia.ZalnenorTools.serialization;
using QuateVia.Protobuf.GameObject;
using UnityEngine;

namespace QuateVia.map.serialization
{
    [DisallowMultipleComponent]
    public class DynamicMapObject : SaveableMapObject
    {
        private const byte VERSION = 1;

        public string prefabPath;

        public override MapObjectType mapObjectType
        {
            // Makes GameWorld save this object as a Dynamic record, which LoadContent hands back
            // to LoadObject.
            get { return MapObjectType.Dynamic; }
        }

        public override byte[] Serialize()
        {
            var data = new ProtoDynamicPrefab();
            data.prefabAssetPath = prefabPath;

            GetProtoGameObject(data);

            return ProtoSerializer.SerializeProtoObject(data);
        }

        public static DynamicMapObject LoadObject(byte[] bytes)
        {
            ProtoDynamicPrefab data = ProtoSerializer.DeserializeProtoObject<ProtoDynamicPrefab>(bytes);
            return LoadDynamicObjectData(data);
        }

        protected static DynamicMapObject LoadDynamicObjectData(ProtoDynamicPrefab data)
        {
            // If the saved ID is already registered, that object is updated in place and no second
            // copy is made.
            DynamicMapObject obj = GameWorld.FindObjectByID(data.objectSceneID) as DynamicMapObject;

            if (obj == null)
            {
                // Without a path or a loadable prefab, the object can't be recreated; the
                // exception propagates out of LoadContent and ends the world load.
                if (string.IsNullOrEmpty(data.prefabAssetPath))
                {
                    throw new ArgumentNullException("No prefab asset path for object " + data.objectSceneID);
                }

                GameObject prefab = Resources.Load(data.prefabAssetPath) as GameObject;
                if (prefab == null)
                {
                    throw new IOException("Could not load prefab at " + data.prefabAssetPath);
                }

                GameObject dynamicObject = Instantiate(prefab, data, InitObject);

                obj = dynamicObject.GetComponent<DynamicMapObject>();
            }
            else
            {
                obj.LoadProtoGameObject(data);
            }         

            return obj;
        }

        private delegate void PreAwakeDelegate(DynamicMapObject obj, ProtoDynamicPrefab data);

        static void InitObject(DynamicMapObject obj, ProtoDynamicPrefab data)
        {
            obj.prefabPath = data.prefabAssetPath;
            obj.LoadProtoGameObject(data);
        }

        private static GameObject Instantiate(GameObject prefab, ProtoDynamicPrefab data, PreAwakeDelegate initializer = null)
        {
            // Deactivating the prefab makes the copy start inactive, so its components' Awake,
            // including ID registration, runs only after the initializer has applied the saved
            // data.
            bool wasActive = prefab.activeSelf;
            prefab.SetActive(false);
            GameObject objInstance = GameObject.Instantiate(prefab);
            if (objInstance == null)
            {
                throw new InvalidOperationException("Failed to instantiate Object " + prefab);
            }
            if (initializer != null)
            {
                DynamicMapObject mapObject = objInstance.GetComponent<DynamicMapObject>();
                if (mapObject == null)
                {
                    // A prefab without the component gets one, so the saved data always has a
                    // target.
                    mapObject = objInstance.AddComponent<DynamicMapObject>();
                }
                initializer(mapObject, data);
            }

            // Restores the prefab's own flag and activates the copy only if the prefab was active,
            // which runs Awake at this point.
            prefab.SetActive(wasActive);
            objInstance.SetActive(wasActive);
            return objInstance;
        }

        /// <summary>
        /// The copy's components wake immediately with the prefab's stored ID; RegisterObject
        /// assigns a fresh random ID when that one is already taken.
        /// </summary>
        internal static GameObject Instantiate(string prefabAssetPath)
        {
            // Sync load for now.
            GameObject prefab = Resources.Load<GameObject>(prefabAssetPath);
            GameObject objInstance = GameObject.Instantiate(prefab);

            DynamicMapObject mapObject = objInstance.GetComponent<DynamicMapObject>();
            if (mapObject == null)
            {
                mapObject = objInstance.AddComponent<DynamicMapObject>();
            }
            // Serialize writes this path, so the object can be recreated from its save.
            mapObject.prefabPath = prefabAssetPath;

            return objInstance;
        }


    }
}
