using System.Collections.Generic;
using ProtoBuf;

namespace QuateVia.Protobuf.User
{
    /// <summary>A player as saved: name, creation time, progress settings by ProgressID, PIN, research data and gender.</summary>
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
        [ProtoMember(5)]
        public string passCode;
        [ProtoMember(6)]
        public string researchCode;
        [ProtoMember(7)]
        public bool excludedFromAnalysis;
        [ProtoMember(8)]
        public QuateVia.player.Gender gender;
    }
}
