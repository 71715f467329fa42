using ProtoBuf;

namespace QuateVia.Protobuf.User
{
    /// <summary>A user's rights to a player group, as the server lists them with the groups.</summary>
    [ProtoContract]
    public class ProtoPlayerGroupRights
    {
    }
}
