using ProtoBuf;

namespace QuateVia.Protobuf
{
    /// <summary>One value of any type the contracts can hold, e.g. a progress setting.</summary>
    [ProtoContract]
    public class ProtoValue<T>
    {
        [ProtoMember(1)]
        public T value;
    }
}
