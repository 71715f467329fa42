/*
 * Converts protobuf contracts to byte arrays and back with protobuf-net over an in-memory stream,
 * so callers deal only in bytes.
 */
using System.IO;
using ProtoBuf;

namespace QuateVia.ZalnenorTools.serialization
{
    /// <summary>
    /// Turns protobuf contracts into bytes and back.
    /// </summary>
    public static class ProtoSerializer
    {
        public static byte[] SerializeProtoObject<T>(T obj)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, obj);
                // ToArray copies every written byte whatever the stream's position, so no rewind
                // is needed before reading.
                return stream.ToArray();
            }
        }

        public static T DeserializeProtoObject<T>(byte[] data)
        {
            using (var stream = new MemoryStream(data))
                return Serializer.Deserialize<T>(stream);
        }
    }
}
