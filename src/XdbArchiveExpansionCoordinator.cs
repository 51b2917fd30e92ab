using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Tar;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Restores from an .xdb archive, the tar that the backup wizard writes: its entries are
    /// inspected, the user confirms, and the archive is expanded into a temporary folder on the
    /// database drive. Discovered then names the expanded database folder.
    /// </summary>
    public class XdbArchiveExpansionCoordinator : IDatabaseDiscoverer
    {
        /// <summary>
        /// Inspection and expansion run on thread-pool threads through BeginInvoke so the wizard's
        /// UI thread is not blocked; failures are reported through the events.
        /// </summary>
        private delegate void WorkDelegate();

        public event EventHandler NeedSelectBackupType;
        public event PathEventHandler Discovered;
        public event ExceptionEventHandler ErrorOccured;
        public event ExceptionEventHandler FatalErrorOccured;

        private string currentDatabaseDrive;
        private IXdbArchiveExpansionCoordinatorUI gui;

        private string path;
        private string rootDirectory;
        private int numFiles;
        private string tempPath;

        /// <summary>
        /// Set by the abort handlers on the UI thread and polled by the worker between entries.
        /// </summary>
        private volatile bool aborted;

        public XdbArchiveExpansionCoordinator(string currentDatabaseDrive, IXdbArchiveExpansionCoordinatorUI gui)
        {
            this.currentDatabaseDrive = currentDatabaseDrive;
            this.gui = gui;

            this.gui.PathSelected += new PathEventHandler(gui_PathSelected);
            this.gui.NeedPerformInspection += new EventHandler(gui_NeedPerformInspection);
            this.gui.InspectionAborted += new EventHandler(gui_Aborted);
            this.gui.NeedSelectBackupType += new EventHandler(gui_NeedSelectBackupType);
            this.gui.NeedPerformExpansion += new EventHandler(gui_NeedPerformExpansion);
            this.gui.ExpansionAborted += new EventHandler(gui_Aborted);

            this.path = String.Empty;
            this.rootDirectory = String.Empty;
            this.numFiles = 0;
            this.tempPath = String.Empty;
            this.aborted = false;

            // Every event raised here gets an empty handler so it can be raised without a null
            // check; ErrorOccured is never raised, as every failure of an archive is fatal.
            this.NeedSelectBackupType += new EventHandler(Fallback);
            this.Discovered += new PathEventHandler(Fallback);
            this.FatalErrorOccured += new ExceptionEventHandler(Fallback);
        }

        /// <summary>
        /// The number of files the last inspection counted in the archive.
        /// </summary>
        public int GetNumberOfFiles()
        {
            return numFiles;
        }

        private void gui_PathSelected(object sender, PathEventArgs e)
        {
            path = e.Path;
        }

        private void gui_NeedPerformInspection(object sender, EventArgs e)
        {
            aborted = false;
            new WorkDelegate(Inspect).BeginInvoke(null, null);
        }

        private void gui_NeedPerformExpansion(object sender, EventArgs e)
        {
            aborted = false;
            gui.InitializeProgress();
            new WorkDelegate(Expand).BeginInvoke(null, null);
        }

        private void gui_Aborted(object sender, EventArgs e)
        {
            aborted = true;
        }

        /// <summary>
        /// Forwarded on the calling thread, so the wizard switches steps before the click returns.
        /// </summary>
        private void gui_NeedSelectBackupType(object sender, EventArgs e)
        {
            NeedSelectBackupType(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reads every entry name through DatabaseEntryInspector and counts the files and their
        /// bytes. An archive that cannot be read is a CorruptXdbArchiveException; one whose content
        /// the inspector rejects ends in the inspector's error. Both are fatal.
        /// </summary>
        private void Inspect()
        {
            IProgressListener listener = gui.ProgressListener;
            listener.SetTitle("Inspecting " + path + "...");
            listener.EnableProgress(true);
            listener.EnableAbortRetry(true);

            DatabaseEntryInspector inspector = new DatabaseEntryInspector();
            int files = 0;
            long size = 0;
            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    TarInputStream tar = new TarInputStream(stream, Encoding.UTF8);
                    TarEntry entry;
                    while ((entry = tar.GetNextEntry()) != null)
                    {
                        if (aborted)
                        {
                            return;
                        }

                        inspector.Inspect(entry.Name);
                        if (!entry.IsDirectory)
                        {
                            files++;
                            size += entry.Size;
                        }
                        listener.DescribeStatus(entry.Name);
                        listener.SetProgress((int) (stream.Position * 100 / stream.Length), 100);
                    }
                }
                inspector.VerifySucceeded();
            }
            catch (NlsException ex)
            {
                FatalErrorOccured(this, new ExceptionEventArgs(ex));
                return;
            }
            catch (SystemException ex)
            {
                FatalErrorOccured(this, new ExceptionEventArgs(new CorruptXdbArchiveException(path, ex)));
                return;
            }
            catch (SharpZipBaseException)
            {
                FatalErrorOccured(this, new ExceptionEventArgs(new CorruptXdbArchiveException(path)));
                return;
            }

            rootDirectory = inspector.RootDirectory;
            numFiles = files;
            listener.SetTitle("Inspection completed.");
            gui.Confirm(files, size);
        }

        /// <summary>
        /// Expands the whole archive into a new folder on the database drive, e.g. "D:\tmp3A2F",
        /// so the database lands in "D:\tmp3A2F\1". An abort or a failure deletes the folder again.
        /// </summary>
        private void Expand()
        {
            IProgressListener listener = gui.ProgressListener;
            listener.SetTitle("Expanding " + path + "...");
            listener.EnableProgress(true);
            listener.EnableAbortRetry(true);

            tempPath = Path.Combine(currentDatabaseDrive, BackupDirectoryDiscoveryCoordinator.GetTempName());
            try
            {
                Directory.CreateDirectory(tempPath);
                using (FileStream stream = File.OpenRead(path))
                {
                    TarInputStream tar = new TarInputStream(stream, Encoding.UTF8);
                    int count = 0;
                    TarEntry entry;
                    while ((entry = tar.GetNextEntry()) != null)
                    {
                        if (aborted)
                        {
                            stream.Close();
                            BackupDirectoryDiscoveryCoordinator.DeleteDirectory(tempPath);
                            listener.SetTitle("Expansion aborted.");
                            return;
                        }

                        string target = Path.Combine(tempPath, entry.Name);
                        listener.DescribeStatus(entry.Name);
                        if (entry.IsDirectory)
                        {
                            Directory.CreateDirectory(target);
                            continue;
                        }

                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        using (FileStream file = File.Create(target))
                        {
                            tar.CopyEntryContents(file);
                        }
                        listener.SetProgress(++count, numFiles);
                    }
                }
            }
            catch (SystemException ex)
            {
                BackupDirectoryDiscoveryCoordinator.DeleteDirectory(tempPath);
                FatalErrorOccured(this, new ExceptionEventArgs(new CorruptXdbArchiveException(path, ex)));
                return;
            }
            catch (SharpZipBaseException)
            {
                BackupDirectoryDiscoveryCoordinator.DeleteDirectory(tempPath);
                FatalErrorOccured(this, new ExceptionEventArgs(new CorruptXdbArchiveException(path)));
                return;
            }

            listener.SetTitle("Expansion completed.");
            listener.EnableAbortRetry(false);
            Discovered(this, new PathEventArgs(Path.Combine(tempPath, rootDirectory)));
        }

        /// <summary>
        /// After a successful restore the swap has moved the database out of the temporary folder,
        /// which is then removed.
        /// </summary>
        public void Cleanup(bool succeeded)
        {
            if (succeeded && tempPath.Length != 0)
            {
                BackupDirectoryDiscoveryCoordinator.DeleteDirectory(tempPath);
            }
        }

        private static void Fallback(object sender, EventArgs e)
        {
        }

        private static void Fallback(object sender, PathEventArgs e)
        {
        }

        private static void Fallback(object sender, ExceptionEventArgs e)
        {
        }
    }
}
