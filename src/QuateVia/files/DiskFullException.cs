using System;
using System.IO;

namespace QuateVia.files
{
    /// <summary>A write failed for lack of disk space; handled is set once the player has been told.</summary>
    public class DiskFullException : IOException
    {
        public bool handled;

        public DiskFullException(Exception inner) : base("Disk full", inner)
        {
        }
    }
}
