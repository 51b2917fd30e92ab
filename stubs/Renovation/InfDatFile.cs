// Stand-in for the database layout library of the measurement application: the inf.dat file of
// a workspace, lines of "Key=Value" with the keys ModuleId, Name, Creator and AccessControl.
using System;
using System.Collections;
using System.IO;

namespace Agilent.B1500.Renovation
{
    public class InfDatFile
    {
        public const string FileName = "inf.dat";
        readonly string path;
        Hashtable values = new Hashtable();

        InfDatFile(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// The inf.dat of a workspace folder, or null when the folder has none.
        /// </summary>
        public static InfDatFile FindIn(string directory)
        {
            string path = Path.Combine(directory, FileName);
            return File.Exists(path) ? new InfDatFile(path) : null;
        }

        /// <summary>
        /// Reads the file; an unreadable file or a line without '=' throws InfDatFileException.
        /// </summary>
        public void Retrieve()
        {
            Hashtable read = new Hashtable();
            try
            {
                using (StreamReader reader = new StreamReader(path))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line.Trim().Length == 0)
                            continue;
                        int separator = line.IndexOf('=');
                        if (separator < 0)
                            throw new InfDatFileException(path, null);
                        read[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                    }
                }
            }
            catch (IOException e)
            {
                throw new InfDatFileException(path, e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new InfDatFileException(path, e);
            }
            values = read;
        }

        public string ModuleId
        {
            get { return (string) values["ModuleId"]; }
        }

        public string Name
        {
            get { return (string) values["Name"]; }
        }

        public string Creator
        {
            get { return (string) values["Creator"]; }
        }

        public string AccessControl
        {
            get { return (string) values["AccessControl"]; }
        }
    }
}
