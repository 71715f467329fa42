using ProtoBuf;

namespace QuateVia.Protobuf.GameObject
{
    /// <summary>A saved object made at run time, with the Resources path of its prefab.</summary>
    [ProtoContract]
    public class ProtoDynamicPrefab : ProtoGameObject
    {
        [ProtoMember(1)]
        public string prefabAssetPath;
    }
}
