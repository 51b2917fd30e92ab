/*
 * Loads and saves one boolean, AutoStart, as XML in Preference.xml. Construction reads the
 * per-user file if it exists, otherwise the common one, and falls back to defaults when neither
 * yields data. Record writes only the per-user file, creating its directory first. Every read and
 * write failure is swallowed, so callers see no I/O or XML errors.
 */
using System.IO;
using System.Xml.Serialization;

namespace Agilent.B1500.StaDaemon
{
    internal class Preference
    {
        private static readonly string fileName = "Preference.xml";

        public Preference()
        {
            // If the user file exists but fails to load, this returns null and defaults are used;
            // the common file is not tried in that case.
            this.preferenceData = RetrievePreferenceData();
            if (this.preferenceData == null)
            {
                // No preference recorded.
                this.preferenceData = new PreferenceData();
            }
        }

        public bool AutoStart
        {
            get
            {
                return this.preferenceData.AutoStart;
            }
            set
            {
                this.preferenceData.AutoStart = value;
            }
        }

        public void Record()
        {
            try
            {
                SecureUserDirectory();
                // FileMode.Create truncates an existing file, so the whole preference set is
                // rewritten on each Record.
                using (FileStream stream = new FileStream(UserFile, FileMode.Create))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(PreferenceData));
                    serializer.Serialize(stream, this.preferenceData);
                }
            }
            catch
            {
                // Don't care.
            }
        }

        /// <summary>
        /// Returns null if an error occurs (such as file not found).
        /// </summary>
        private static PreferenceData RetrievePreferenceData()
        {
            // The per-user file takes priority over the common one.
            if (File.Exists(UserFile))
            {
                return Retrieve(UserFile);
            }
            if (File.Exists(CommonFile))
            {
                return Retrieve(CommonFile);
            }
            return null;
        }

        private static PreferenceData Retrieve(string file)
        {
            PreferenceData data = null;

            // Any failure, from a locked file to malformed XML, leaves data null, and null is
            // returned.
            try
            {
                using (FileStream stream = new FileStream(file, FileMode.Open))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(PreferenceData));
                    data = (PreferenceData)serializer.Deserialize(stream);
                }
            }
            catch
            {
                // Don't care.
            }

            return data;
        }

        private static string CommonDirectoryPath
        {
            get
            {
                return StaDirectories.GetConfigDirectory();
            }
        }

        private static string UserDirectoryPath
        {
            get
            {
                return StaDirectories.GetUserConfigDirectory();
            }
        }

        private static string CommonFile
        {
            get
            {
                return Path.Combine(CommonDirectoryPath, fileName);
            }
        }

        private static string UserFile
        {
            get
            {
                return Path.Combine(UserDirectoryPath, fileName);
            }
        }

        /// <summary>
        /// Creates the per-user directory when it is absent. A failure here is ignored and ends up
        /// as a swallowed write error in Record.
        /// </summary>
        private static void SecureUserDirectory()
        {
            try
            {
                if (!Directory.Exists(UserDirectoryPath))
                {
                    Directory.CreateDirectory(UserDirectoryPath);
                }
            }
            catch
            {
                // Don't care. Later will fail when writing a file.
            }
        }

        private PreferenceData preferenceData;
    }
}
