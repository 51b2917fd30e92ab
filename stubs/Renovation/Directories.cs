// Stand-in for the database layout library of the measurement application. A database is a root
// folder holding lib/ (profiles, list files, the version marker lib/.A.<major>.<minor> and, in the
// A.02 layout and later, one folder per workspace with its inf.dat) and log/.
using System;
using System.IO;

namespace Agilent.B1500.Renovation
{
    public class RootDirectory
    {
        readonly string fullPath;

        /// <summary>
        /// Throws IOPathException when the path is not a valid folder path.
        /// </summary>
        public RootDirectory(string path)
        {
            try
            {
                fullPath = Path.GetFullPath(path);
            }
            catch (ArgumentException e)
            {
                throw new IOPathException(path, e);
            }
            catch (NotSupportedException e)
            {
                throw new IOPathException(path, e);
            }
            catch (PathTooLongException e)
            {
                throw new IOPathException(path, e);
            }
        }

        public string FullPath
        {
            get { return fullPath; }
        }
    }

    public class LibDirectory
    {
        public const string Name = "lib";
        readonly string fullPath;

        public LibDirectory(RootDirectory root)
        {
            fullPath = Path.Combine(root.FullPath, Name);
        }

        public string FullPath
        {
            get { return fullPath; }
        }

        /// <summary>
        /// The workspace folders of the A.02 layout: every folder in lib, in name order.
        /// </summary>
        public string[] GetWorkspaceDirectoriesA_02_xx()
        {
            string[] result = Directory.GetDirectories(fullPath);
            Array.Sort(result);
            return result;
        }
    }

    public class RevisionInfo
    {
        public enum Revisions
        {
            Unknown,
            A_01_xx,
            A_02_xx
        }
    }

    public class Preprocessor
    {
        const string VersionFileHead = ".A.";

        /// <summary>
        /// No lib folder gives Unknown; a lib whose version markers are all below A.02, or that has
        /// none, is A_01_xx; any marker of A.02 or later gives A_02_xx.
        /// </summary>
        public static RevisionInfo.Revisions EstimateDatabaseRevision(RootDirectory root)
        {
            string lib = new LibDirectory(root).FullPath;
            if (!Directory.Exists(lib))
                return RevisionInfo.Revisions.Unknown;

            foreach (string file in Directory.GetFiles(lib, VersionFileHead + "*"))
            {
                try
                {
                    Version version = new Version(Path.GetFileName(file).Substring(VersionFileHead.Length));
                    if (version.Major >= 2)
                        return RevisionInfo.Revisions.A_02_xx;
                }
                catch (FormatException)
                {
                }
                catch (ArgumentException)
                {
                }
                catch (OverflowException)
                {
                }
            }
            return RevisionInfo.Revisions.A_01_xx;
        }
    }
}
