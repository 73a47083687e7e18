using System;
using System.IO;

namespace Security.Tests.Adfs2
{
    /// <summary>
    /// Starts the AD FS stand-in's configuration afresh from its seed.
    /// </summary>
    public class SeededAdfs
    {
        public static readonly string File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "adfs-tests.xml");

        public SeededAdfs()
        {
            Reset();
        }

        public static void Reset()
        {
            System.IO.File.Delete(File);
        }
    }
}
