using System;
using System.IO;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Restores from a folder that holds a copy of a database: the folder's tree is inspected, the
    /// user confirms, and the database folder found in it is either copied into a temporary folder
    /// on the database drive first (copy) or used where it is. Discovered then names it.
    /// </summary>
    public class BackupDirectoryDiscoveryCoordinator : IDatabaseDiscoverer
    {
        /// <summary>
        /// Inspection and copy run on thread-pool threads through BeginInvoke so the wizard's UI
        /// thread is not blocked; failures are reported through the events.
        /// </summary>
        private delegate void WorkDelegate();

        public event EventHandler NeedSelectBackupType;
        public event PathEventHandler Discovered;
        public event ExceptionEventHandler ErrorOccured;
        public event ExceptionEventHandler FatalErrorOccured;

        protected string currentDatabaseDrive;
        private bool copy;
        private IBackupDirectoryDiscoveryCoordinatorUI gui;

        private string path;
        private string rootDirectory;
        private int numFiles;
        private int numEntries;

        /// <summary>
        /// Set by InspectionAborted on the UI thread and polled by the inspection between entries.
        /// A copy is stopped through the copier's own Abort.
        /// </summary>
        private volatile bool aborted;
        private DirectoryCopy copier;
        private string tempPath;

        public BackupDirectoryDiscoveryCoordinator(string currentDatabaseDrive, bool copy, IBackupDirectoryDiscoveryCoordinatorUI gui)
        {
            this.currentDatabaseDrive = currentDatabaseDrive;
            this.copy = copy;
            this.gui = gui;

            this.gui.PathDetermined += new PathEventHandler(gui_PathDetermined);
            this.gui.NeedPerformInspection += new EventHandler(gui_NeedPerformInspection);
            this.gui.InspectionAborted += new EventHandler(gui_InspectionAborted);
            this.gui.NeedSelectBackupType += new EventHandler(gui_NeedSelectBackupType);
            this.gui.RestorationConfirmed += new EventHandler(gui_RestorationConfirmed);
            this.gui.NeedPerformCopy += new EventHandler(gui_NeedPerformCopy);
            this.gui.CopyAborted += new EventHandler(gui_CopyAborted);

            this.path = String.Empty;
            this.rootDirectory = String.Empty;
            this.numFiles = 0;
            this.numEntries = 0;
            this.aborted = false;
            this.copier = null;
            this.tempPath = String.Empty;

            // Every event raised here gets an empty handler so it can be raised without a null
            // check; ErrorOccured is never raised, as every failure of a backup is fatal.
            this.NeedSelectBackupType += new EventHandler(Fallback);
            this.Discovered += new PathEventHandler(Fallback);
            this.FatalErrorOccured += new ExceptionEventHandler(Fallback);
        }

        /// <summary>
        /// The number of files the last inspection counted in the database folder.
        /// </summary>
        public int GetNumberOfFiles()
        {
            return numFiles;
        }

        protected void FireFatalErrorOccured(Exception e)
        {
            FatalErrorOccured(this, new ExceptionEventArgs(e));
        }

        private void gui_PathDetermined(object sender, PathEventArgs e)
        {
            path = e.Path;
        }

        private void gui_NeedPerformInspection(object sender, EventArgs e)
        {
            aborted = false;
            new WorkDelegate(Inspect).BeginInvoke(null, null);
        }

        private void gui_InspectionAborted(object sender, EventArgs e)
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

        private void gui_RestorationConfirmed(object sender, EventArgs e)
        {
            if (copy)
            {
                gui.ShowCopyUI();
            }
            else
            {
                Discovered(this, new PathEventArgs(rootDirectory));
            }
        }

        /// <summary>
        /// The copier is made here on the UI thread, so CopyAborted always finds the running one.
        /// The copy goes into a new folder on the database drive, e.g. "D:\tmp3A2F", so it is
        /// "D:\tmp3A2F\1".
        /// </summary>
        private void gui_NeedPerformCopy(object sender, EventArgs e)
        {
            gui.InitializeProgress();

            tempPath = Path.Combine(currentDatabaseDrive, GetTempName());
            Directory.CreateDirectory(tempPath);
            copier = new DirectoryCopy(new string[] { rootDirectory }, tempPath);
            copier.Reported += new EventHandler(copier_Reported);

            new WorkDelegate(Copy).BeginInvoke(null, null);
        }

        private void gui_CopyAborted(object sender, EventArgs e)
        {
            copier.Abort();
        }

        /// <summary>
        /// After a successful restore the swap has moved the database out of the temporary folder
        /// of a copy, which is then removed.
        /// </summary>
        public void Cleanup(bool succeeded)
        {
            if (succeeded && tempPath.Length != 0)
            {
                DeleteDirectory(tempPath);
            }
        }

        /// <summary>
        /// Walks the folder, each folder before its files and subfolders, through
        /// DatabaseEntryInspector, counting files, bytes and entries. Anything the inspector
        /// rejects, or a folder that cannot be read, is fatal.
        /// </summary>
        private void Inspect()
        {
            IProgressListener listener = gui.ProgressListener;
            listener.SetTitle("Inspecting " + path + "...");
            listener.EnableProgress(false);
            listener.EnableAbortRetry(true);

            DatabaseEntryInspector inspector = new DatabaseEntryInspector();
            long size = 0;
            numFiles = 0;
            numEntries = 0;
            try
            {
                size = Inspect(inspector, path, listener);
                if (aborted)
                {
                    return;
                }
                inspector.VerifySucceeded();
            }
            catch (Exception ex)
            {
                FireFatalErrorOccured(ex);
                return;
            }

            rootDirectory = inspector.RootDirectory;
            listener.SetTitle("Inspection completed.");
            gui.Confirm(numFiles, size);
        }

        private long Inspect(DatabaseEntryInspector inspector, string directory, IProgressListener listener)
        {
            long size = 0;
            inspector.Inspect(directory);
            numEntries++;
            foreach (string file in Directory.GetFiles(directory))
            {
                inspector.Inspect(file);
                numEntries++;
                numFiles++;
                size += new FileInfo(file).Length;
            }
            listener.DescribeStatus(directory);
            foreach (string subdirectory in Directory.GetDirectories(directory))
            {
                if (aborted)
                {
                    break;
                }
                size += Inspect(inspector, subdirectory, listener);
            }
            return size;
        }

        /// <summary>
        /// An abort or a failure deletes the new folder again.
        /// </summary>
        private void Copy()
        {
            IProgressListener listener = gui.ProgressListener;
            listener.SetTitle("Copying " + rootDirectory + "...");
            listener.EnableProgress(true);
            listener.EnableAbortRetry(true);

            copier.Run();

            if (copier.IsSucceeded)
            {
                listener.SetTitle("Copy completed.");
                listener.EnableAbortRetry(false);
                Discovered(this, new PathEventArgs(Path.Combine(tempPath, Path.GetFileName(rootDirectory))));
                return;
            }

            DeleteDirectory(tempPath);

            if (copier.IsCanceled)
            {
                listener.SetTitle("Copy aborted.");
            }
            else
            {
                FireFatalErrorOccured(copier.GetFailReason());
            }
        }

        private void copier_Reported(object sender, EventArgs e)
        {
            gui.ProgressListener.SetProgress(copier.GetProgress(), numEntries);
            gui.ProgressListener.DescribeStatus(Path.GetFileName(copier.GetFile()));
        }

        /// <summary>
        /// Borrows the random name of a temp file, e.g. "...\tmp3A2F.tmp" gives "tmp3A2F".
        /// </summary>
        internal static string GetTempName()
        {
            string name = Path.GetTempFileName();
            File.Delete(name);
            return Path.GetFileNameWithoutExtension(name);
        }

        /// <summary>
        /// Best effort: a folder that cannot be deleted is left.
        /// </summary>
        internal static void DeleteDirectory(string path)
        {
            try
            {
                Directory.Delete(path, true);
            }
            catch (Exception)
            {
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
