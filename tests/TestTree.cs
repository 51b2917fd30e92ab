using System;
using System.IO;
using Xunit;

// The tests change the process's current folder (the programs resolve ../Service against it), so
// they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Agilent.B1500.StaDaemon.Tests
{
    /// <summary>
    /// The run-time tree that the build lays out (out/Daemon, out/Service, ...) and scratch copies
    /// of the sample database for tests.
    /// </summary>
    public static class TestTree
    {
        public static readonly string Out = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
        public static readonly string Daemon = Path.Combine(Out, "Daemon");
        public static readonly string Service = Path.Combine(Out, "Service");
        public static readonly string SampleDatabase = Path.GetFullPath(Path.Combine(Out, "../stubs/SampleDatabase"));

        /// <summary>
        /// A new empty folder under the system's temporary folder.
        /// </summary>
        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "sta-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// A copy of the sample database in a new folder; returns the database folder.
        /// </summary>
        public static string CopyOfSampleDatabase()
        {
            string target = Path.Combine(NewFolder(), "1");
            Copy(SampleDatabase, target);
            return target;
        }

        static void Copy(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(source))
                Copy(dir, Path.Combine(target, Path.GetFileName(dir)));
        }
    }
}
