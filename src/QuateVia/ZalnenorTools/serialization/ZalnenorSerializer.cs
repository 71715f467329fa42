using System.IO;
using QuateVia.files;

namespace QuateVia.ZalnenorTools.serialization
{
    /// <summary>
    /// Keeps protobuf contracts (and lists of plain values) in binary files, written safely.
    /// </summary>
    public static class ZalnenorSerializer
    {
        public static T DeserializeBinaryFileAuto<T>(FileInfo file)
        {
            return ProtoSerializer.DeserializeProtoObject<T>(FileOperations.ReadBinaryFileBytesAuto(file));
        }

        public static void SerializeToBinaryFileAuto<T>(T obj, FileInfo file)
        {
            FileOperations.WriteBinaryFileAuto(ProtoSerializer.SerializeProtoObject(obj), file, FileOperations.DefaultFileFlags);
        }
    }
}
