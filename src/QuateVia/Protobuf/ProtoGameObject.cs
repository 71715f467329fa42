/*
 * Gives the protobuf shape of a saved scene object; ProtoInclude tag 100 lets the same stream
 * carry the ProtoDynamicPrefab subtype.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace QuateVia.Protobuf.GameObject
{
    /// <summary>A saved map object: IDs, local transform and its scripts' states.</summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(ProtoDynamicPrefab))]
    public class ProtoGameObject
    {
        [ProtoMember(1)]
        public int objectSceneID;
        [ProtoMember(2)]
        public int parentSceneObjectID;
        [ProtoMember(3)]
        public float[] position;
        [ProtoMember(4)]
        public float[] rotation;
        [ProtoMember(5)]
        public float[] scale;
        /// <summary>
        /// Holds one byte array per script and starts as an empty list rather than null.
        /// </summary>
        [ProtoMember(6)]
        public List<byte[]> scripts = new List<byte[]>();
    }
}
