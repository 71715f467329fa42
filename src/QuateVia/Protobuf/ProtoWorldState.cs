using ProtoBuf;

namespace QuateVia.Protobuf.GameObject
{
    /// <summary>Which island scene is current.</summary>
    [ProtoContract]
    public class ProtoWorldState
    {
        [ProtoMember(1)]
        public string sceneName;
    }
}
