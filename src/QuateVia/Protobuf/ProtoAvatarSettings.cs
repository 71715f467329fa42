using System.Collections.Generic;
using ProtoBuf;

namespace QuateVia.Protobuf.Player
{
    /// <summary>A player's avatar as saved: gender, colours (skin as ARGB) and equipped item IDs.</summary>
    [ProtoContract]
    public class ProtoAvatarSettings
    {
        [ProtoMember(1)]
        public long playerID;
        [ProtoMember(2)]
        public byte gender;
        [ProtoMember(3)]
        public int hairColorPrefabID;
        [ProtoMember(4)]
        public int skinColor;
        [ProtoMember(5)]
        public int clothesColorPrefabID;
        [ProtoMember(6)]
        public int pantsColorPrefabID;
        [ProtoMember(7)]
        public List<int> equippedItems;
    }
}
