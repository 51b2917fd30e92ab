using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Tar;
using Xunit;

namespace Agilent.B1500.StaDaemon.Tests
{
    /// <summary>
    /// The restore wizard, DatabaseRestorationCoordinatorUI with
    /// DatabaseRestorationCoordinator as StaDaemon.RestoreDatabase joins them, clicked through
    /// over a copy of the sample database, with the tool and script stand-ins of out/.
    /// </summary>
    public class RestoreTests : IDisposable
    {
        readonly string current = TestTree.CopyOfSampleDatabase();
        readonly string scratch = TestTree.NewFolder();
        readonly string currentDirectory = Environment.CurrentDirectory;
        readonly List<string> driveFolders;
        readonly StreamWriter log = new StreamWriter(new MemoryStream());
        readonly System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
        DatabaseRestorationCoordinatorUI wizard;

        public RestoreTests()
        {
            // The tools resolve against the current folder, and Mono looks for the scripts there.
            Environment.CurrentDirectory = TestTree.Daemon;
            driveFolders = new List<string>(Directory.GetDirectories(Path.GetPathRoot(current)));
            File.WriteAllText(Path.Combine(current, "old.txt"), "the database before the restore");
            log.AutoFlush = true;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = currentDirectory;
            closer.Dispose();
            if (wizard != null)
                wizard.Dispose();
            Directory.Delete(Path.GetDirectoryName(current), true);
            Directory.Delete(scratch, true);
            foreach (string folder in NewDriveFolders())
                Directory.Delete(folder, true);
        }

        /// <summary>
        /// The temporary folders that the restore made on the database drive.
        /// </summary>
        List<string> NewDriveFolders()
        {
            List<string> result = new List<string>();
            foreach (string folder in Directory.GetDirectories(Path.GetPathRoot(current)))
                if (!driveFolders.Contains(folder) && Path.GetFileName(folder).StartsWith("tmp"))
                    result.Add(folder);
            return result;
        }

        string Log
        {
            get { return Encoding.UTF8.GetString(((MemoryStream)log.BaseStream).ToArray()); }
        }

        /// <summary>
        /// The sample database as an .xdb: a tar under the root folder "1", folders included, or
        /// under another root with its own separator.
        /// </summary>
        string Xdb(string omit, string root = "1/")
        {
            string path = Path.Combine(scratch, "backup.xdb");
            using (TarOutputStream tar = new TarOutputStream(File.Create(path), Encoding.UTF8))
                AddEntries(tar, TestTree.SampleDatabase, root, omit, root.EndsWith("\\") ? "\\" : "/");
            return path;
        }

        static void AddEntries(TarOutputStream tar, string directory, string name, string omit, string separator)
        {
            if (name.Length > 0)
            {
                tar.PutNextEntry(TarEntry.CreateTarEntry(name));
                tar.CloseEntry();
            }
            foreach (string file in Directory.GetFiles(directory))
            {
                if (Path.GetFileName(file) == omit)
                    continue;
                byte[] data = File.ReadAllBytes(file);
                TarEntry entry = TarEntry.CreateTarEntry(name + Path.GetFileName(file));
                entry.Size = data.Length;
                tar.PutNextEntry(entry);
                tar.Write(data, 0, data.Length);
                tar.CloseEntry();
            }
            foreach (string subdirectory in Directory.GetDirectories(directory))
                AddEntries(tar, subdirectory, name + Path.GetFileName(subdirectory) + separator, omit, separator);
        }

        /// <summary>
        /// The sample database as a backup folder.
        /// </summary>
        string Folder(string omit)
        {
            string folder = TestTree.CopyOfSampleDatabase();
            string copy = Path.Combine(scratch, "1");
            Directory.Move(folder, copy);
            Directory.Delete(Path.GetDirectoryName(folder));
            if (omit != null)
                File.Delete(Path.Combine(copy, "lib/" + omit));
            return copy;
        }

        /// <summary>
        /// Opens the wizard on the current database, picks the backup type and enters the path.
        /// Error dialogs are closed as they appear; their errors are in the log.
        /// </summary>
        void Start(bool xdb, string path)
        {
            wizard = new DatabaseRestorationCoordinatorUI();
            new DatabaseRestorationCoordinator(current, wizard).SetLogWriter(log);
            closer.Interval = 50;
            closer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                    if (form is ErrorReportDialog)
                    {
                        form.Close();
                        break;
                    }
            };
            closer.Start();
            wizard.Show();

            Next(typeof(RestorationWelcomeStep));
            WizardStep step = Await(typeof(BackupTypeSelectionStep));
            ((RadioButton)step.Controls[xdb ? "xdbRadioButton" : "folderRadioButton"]).Checked = true;
            Next(typeof(BackupTypeSelectionStep));
            // As the browse button does: set the path, then the step judges it again.
            Current.Controls["pathTextBox"].Text = path;
            ((WizardStep)Current).Activate();
        }

        Control Current
        {
            get { return wizard.Controls["stepPanel"].Controls[0]; }
        }

        /// <summary>
        /// Pumps the wizard's messages until the given step is shown with Next or Finish enabled.
        /// </summary>
        WizardStep Await(Type type)
        {
            Control next = wizard.Controls["nextButton"];
            Control finish = wizard.Controls["finishButton"];
            DateTime end = DateTime.Now.AddSeconds(30);
            while (true)
            {
                Application.DoEvents();
                Control step = Current;
                if (step.GetType() == type && ((next.Visible && next.Enabled) || (finish.Visible && finish.Enabled)))
                    return (WizardStep)step;
                Assert.True(DateTime.Now < end, "Still on " + step.GetType().Name + ". " + Log);
                Thread.Sleep(10);
            }
        }

        void Next(Type type)
        {
            Await(type);
            Control button = wizard.Controls["nextButton"];
            button.GetType().GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// From the replacement on, both kinds of backup take the same steps; the wizard is closed
        /// at the end, which removes the temporary folder of the restore.
        /// </summary>
        void Replace(bool deleteOldDatabase, bool updateLibrary)
        {
            WizardStep step = Await(typeof(DatabaseReplacementStep));
            ((CheckBox)step.Controls["deleteOldDatabaseCheckBox"]).Checked = deleteOldDatabase;
            Next(typeof(DatabaseReplacementStep));
            step = Await(typeof(DatabaseDeletionStep));
            ((CheckBox)step.Controls["updateApplicationLibraryCheckBox"]).Checked = updateLibrary;
            Next(typeof(DatabaseDeletionStep));
            Await(typeof(RestorationCompletionStep));
            wizard.Close();
        }

        /// <summary>
        /// The folders the replacement moved the current database to, e.g. "1.tmp3A2F".
        /// </summary>
        List<string> OldDatabases()
        {
            List<string> result = new List<string>(Directory.GetDirectories(Path.GetDirectoryName(current)));
            result.Remove(current);
            return result;
        }

        [Fact]
        public void Xdb_RestoresOverTheCurrentDatabase_DeletesTheOldOne_UpdatesTheLibrary()
        {
            Start(true, Xdb(null));
            Next(typeof(XdbArchivePathSelectionStep));
            Next(typeof(RestorationConfirmationStep));
            Replace(true, true);

            Assert.Equal("", Log);
            Assert.False(File.Exists(Path.Combine(current, "old.txt")));
            Assert.True(File.Exists(Path.Combine(current, "lib/ws1/inf.dat")));
            Assert.Empty(OldDatabases());
            Assert.Empty(NewDriveFolders());
        }

        [Fact]
        public void Folder_IsCopiedAndRestoresOverTheCurrentDatabase_KeepsTheOldOneWhenUnticked()
        {
            string backup = Folder(null);
            Start(false, backup);
            Next(typeof(BackupDirectoryPathSelectionStep));
            Next(typeof(RestorationConfirmationStep));
            Replace(false, false);

            Assert.False(File.Exists(Path.Combine(current, "old.txt")));
            Assert.True(File.Exists(Path.Combine(current, "lib/ws1/inf.dat")));
            Assert.True(File.Exists(Path.Combine(backup, "lib/ws1/inf.dat")));
            Assert.True(File.Exists(Path.Combine(OldDatabases()[0], "old.txt")));
            Assert.Empty(NewDriveFolders());
        }

        /// <summary>
        /// The root is found from the lib folder's entry: none when lib is at the top, or one
        /// written with backslashes.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("x\\1\\")]
        public void AnXdbWithItsLibAtTheTopOrUnderABackslashedRootPassesTheInspection(string root)
        {
            Start(true, Xdb(null, root));
            Next(typeof(XdbArchivePathSelectionStep));
            Await(typeof(RestorationConfirmationStep));
            Assert.Equal("", Log);
        }

        /// <summary>
        /// The watcher of the manual expansion, stopped and started again at once: the first
        /// polling thread ends at its next pass.
        /// </summary>
        [Fact]
        public void AWatcherStartedAgainAtOnceEndsItsFirstPollingThread()
        {
            Type type = typeof(StaDaemon).Assembly.GetType("Agilent.B1500.StaDaemon.SubdirectoryWatcher");
            object watcher = Activator.CreateInstance(type, scratch);
            type.GetMethod("Start").Invoke(watcher, null);
            Thread first = (Thread) type.GetField("polling", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(watcher);
            type.GetMethod("Stop").Invoke(watcher, null);
            type.GetMethod("Start").Invoke(watcher, null);
            try
            {
                Assert.True(first.Join(3000));
            }
            finally
            {
                type.GetMethod("Stop").Invoke(watcher, null);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ABackupWithoutAProfile_EndsInBackupContentNotFound(bool xdb)
        {
            Start(xdb, xdb ? Xdb("$cb88809e") : Folder("$cb88809e"));
            Next(xdb ? typeof(XdbArchivePathSelectionStep) : typeof(BackupDirectoryPathSelectionStep));
            Await(typeof(RestorationFatalErrorStep));

            Assert.Contains("BackupContentNotFoundException: The backup does not contain lib/$cb88809e.", Log);
            Assert.True(File.Exists(Path.Combine(current, "old.txt")));
        }

        [Fact]
        public void AFileThatIsNoTar_EndsInCorruptXdbArchive()
        {
            string path = Path.Combine(scratch, "other.xdb");
            File.WriteAllText(path, new string('x', 2048));
            Start(true, path);
            Next(typeof(XdbArchivePathSelectionStep));
            Await(typeof(RestorationFatalErrorStep));

            Assert.Contains("CorruptXdbArchiveException", Log);
            Assert.True(File.Exists(Path.Combine(current, "old.txt")));
        }

        /// <summary>
        /// The checks the replacement runs after the migration: a folder with no database is a
        /// CorruptDatabaseException from either checker.
        /// </summary>
        [Fact]
        public void LibraryAndCompatibilityInspections_FindAFolderWithoutLibCorrupt()
        {
            DatabaseInspector inspector = new DatabaseInspector(scratch);
            Assert.Throws<CorruptDatabaseException>(delegate { inspector.VerifyLibraryIsLoadable(); });
            Assert.Throws<CorruptDatabaseException>(delegate { inspector.VerifyDatabaseIsCompatible(); });
            inspector = new DatabaseInspector(current);
            inspector.VerifyLibraryIsLoadable();
            inspector.VerifyDatabaseIsCompatible();
        }
    }
}
