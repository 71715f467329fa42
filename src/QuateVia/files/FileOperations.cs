using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace QuateVia.files
{
    /// <summary>
    /// Reads and writes the game's binary files. A safe write goes to a temporary file that then
    /// replaces the old one, so a write cut short leaves the old file whole.
    /// </summary>
    public static class FileOperations
    {
        [Flags]
        public enum FileFlags
        {
            SafeWrite = 1
        }

        public const FileFlags DefaultFileFlags = FileFlags.SafeWrite;

        public static byte[] ReadBinaryFileBytesAuto(FileInfo file)
        {
            return File.ReadAllBytes(file.FullName);
        }

        /// <summary>Writes the bytes; a full disk (ENOSPC, or Windows' disk-full codes) throws a DiskFullException.</summary>
        public static void WriteBinaryFileAuto(byte[] bytes, FileInfo file, FileFlags flags)
        {
            string path = (flags & FileFlags.SafeWrite) != 0 ? file.FullName + ".tmp" : file.FullName;
            try
            {
                File.WriteAllBytes(path, bytes);
                if (path != file.FullName) File.Move(path, file.FullName, true);
            }
            catch (IOException e) when (e.HResult == 28 || e.HResult == unchecked((int)0x80070070) || e.HResult == unchecked((int)0x80070027))
            {
                throw new DiskFullException(e);
            }
            file.Refresh();
        }

        /// <summary>The name a damaged file is moved to.</summary>
        public static string GetBakFileName(string fileName)
        {
            return fileName + ".bak";
        }

        /// <summary>The text's lines; with detectEncoding a byte order mark picks the encoding (UTF-8 otherwise).</summary>
        public static List<string> ReadTextLinesList(byte[] bytes, bool detectEncoding)
        {
            var lines = new List<string>();
            using (var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, detectEncoding))
            {
                string line;
                while ((line = reader.ReadLine()) != null) lines.Add(line);
            }
            return lines;
        }
    }
}
