using System.Collections.Generic;
using ProtoBuf;

namespace QuateVia.Protobuf.User
{
    /// <summary>A player as saved: name, creation time and progress settings by ProgressID.</summary>
    [ProtoContract]
    public class ProtoPlayer
    {
        [ProtoMember(1)]
        public long playerID;
        [ProtoMember(2)]
        public string playerName;
        [ProtoMember(3)]
        public long createdTicks;
        [ProtoMember(4)]
        public Dictionary<int, byte[]> progress = new Dictionary<int, byte[]>();
    }
}
