using UnityEngine;

namespace QuateVia.map.serialization
{
    /// <summary>
    /// Base for objects found by a numeric ID. ExecuteInEditMode makes Awake register in the editor
    /// too, so a placed object with ID 0 gets an ID while editing.
    /// </summary>
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public class IdentifiableMapObject : MonoBehaviour
    {
        public int sceneObjectID;

        /// <summary>
        /// If the current map object type, i.e. Dynamic or Scene.
        /// </summary>
        public virtual MapObjectType mapObjectType
        {
            // Identifiable objects are registered but never written to saves.
            get { return MapObjectType.Identifiable; }
        }

        protected virtual void Awake()
        {
            HandleRegistration();
        }

        /// <summary>
        /// For easily registering objects without always explicitly having to do so in code.
        /// </summary>
        [ContextMenu("RegisterObject")]
        public void HandleRegistration()
        {
            // ref lets registration replace an ID of 0 or a duplicate in this component's field.
            GameWorld.RegisterObject(this, ref sceneObjectID, new IdentifiableObjectInfo(mapObjectType, this));
        }
    }
}
