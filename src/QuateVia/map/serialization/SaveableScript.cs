using UnityEngine;

namespace QuateVia.map.serialization
{
    /// <summary>
    /// A script whose state its SaveableMapObject on the same GameObject saves with the world.
    /// </summary>
    public abstract class SaveableScript : MonoBehaviour
    {
        public abstract void DeserializeBytes(byte[] bytes);

        public abstract byte[] SerializeBytes();
    }
}
