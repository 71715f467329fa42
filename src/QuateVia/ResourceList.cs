using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace QuateVia
{
    /// <summary>
    /// Looks up game resources by path. Paths may use back slashes, a leading slash and a file
    /// extension, as the content files write them; Resources.Load wants none of these.
    /// </summary>
    public class ResourceList
    {
        private static ResourceList instance;

        public static ResourceList Instance
        {
            get { return instance ?? (instance = new ResourceList()); }
        }

        private static string ResourcePath(string path)
        {
            path = path.Replace('\\', '/').TrimStart('/');
            string extension = Path.GetExtension(path);
            return extension.Length > 0 ? path.Substring(0, path.Length - extension.Length) : path;
        }

        /// <summary>
        /// The text of a text resource, or null when there is none.
        /// </summary>
        public string GetText(string path)
        {
            TextAsset asset = Resources.Load<TextAsset>(ResourcePath(path));
            return asset != null ? asset.text : null;
        }

        /// <summary>
        /// The data lines of a text resource, each split into its ';'-separated fields; blank lines
        /// and lines starting with '#' are skipped. Null when there is no such resource.
        /// </summary>
        public List<string[]> GetDataLines(string path)
        {
            return GetText(path)?.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).Select(l => l.Split(';')).ToList();
        }

        public Sprite GetSprite(string path)
        {
            return Resources.Load<Sprite>(ResourcePath(path));
        }
    }
}
