using QuateVia.Protobuf.GameObject;
using QuateVia.ZalnenorTools.serialization;
using UnityEngine;

namespace QuateVia.map.serialization
{
    /// <summary>
    /// A map object saved with its world: its ID, its parent map object, its local transform and the
    /// states of the SaveableScripts on its GameObject.
    /// </summary>
    public class SaveableMapObject : IdentifiableMapObject
    {
        /// <summary>
        /// Scene ID of the map object this one is parented to; 0 for none.
        /// </summary>
        public int parentSceneObjectID;

        public override MapObjectType mapObjectType
        {
            get { return MapObjectType.Saveable; }
        }

        /// <summary>
        /// Never empty, because the ID is never 0.
        /// </summary>
        public virtual byte[] Serialize()
        {
            var data = new ProtoGameObject();
            GetProtoGameObject(data);
            return ProtoSerializer.SerializeProtoObject(data);
        }

        public void Deserialize(byte[] bytes)
        {
            LoadProtoGameObject(ProtoSerializer.DeserializeProtoObject<ProtoGameObject>(bytes));
        }

        protected void GetProtoGameObject(ProtoGameObject data)
        {
            IdentifiableMapObject parent = transform.parent != null ? transform.parent.GetComponent<IdentifiableMapObject>() : null;
            parentSceneObjectID = parent != null ? parent.sceneObjectID : 0;
            data.objectSceneID = sceneObjectID;
            data.parentSceneObjectID = parentSceneObjectID;
            Vector3 p = transform.localPosition, s = transform.localScale;
            Quaternion r = transform.localRotation;
            data.position = new[] { p.x, p.y, p.z };
            data.rotation = new[] { r.x, r.y, r.z, r.w };
            data.scale = new[] { s.x, s.y, s.z };
            foreach (SaveableScript script in GetComponents<SaveableScript>())
            {
                data.scripts.Add(script.SerializeBytes());
            }
        }

        /// <summary>
        /// Also runs before Awake on a loaded dynamic object, so it registers under the saved ID.
        /// The parent is applied later by GameWorld, once every object is loaded.
        /// </summary>
        protected void LoadProtoGameObject(ProtoGameObject data)
        {
            sceneObjectID = data.objectSceneID;
            parentSceneObjectID = data.parentSceneObjectID;
            transform.localPosition = new Vector3(data.position[0], data.position[1], data.position[2]);
            transform.localRotation = new Quaternion(data.rotation[0], data.rotation[1], data.rotation[2], data.rotation[3]);
            transform.localScale = new Vector3(data.scale[0], data.scale[1], data.scale[2]);
            SaveableScript[] scripts = GetComponents<SaveableScript>();
            for (int i = 0; i < scripts.Length && i < data.scripts.Count; i++)
            {
                scripts[i].DeserializeBytes(data.scripts[i]);
            }
        }
    }
}
