using System;
using System.IO;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Coordinates the discovery of a backup folder that the user expands
    /// manually from an archive.
    /// </summary>
    public class ManualArchiveExpansionCoordinatorBase : BackupDirectoryDiscoveryCoordinator
    {
        #region Member fields
        /// <summary>
        /// Also serves as the lock object for the watcher. It is readonly, so every lock uses the
        /// same instance.
        /// </summary>
        private readonly string suggestedPath;
        private SubdirectoryWatcher watcher;
        /// <summary>
        /// Set only by HandleArchiveExpansion, and cleared whenever a new path passes verification.
        /// </summary>
        private bool archiveExpanded;
        protected IManualArchiveExpansionCoordinatorUI gui;
        #endregion Member fields

        #region Constructor
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="currentDatabaseDrive">
        /// A string giving the root of the drive holding the current database.
        /// </param>
        /// <param name="gui">
        /// The user interface driven by this coordinator.
        /// </param>
        public ManualArchiveExpansionCoordinatorBase(
            string currentDatabaseDrive,
            IManualArchiveExpansionCoordinatorUI gui)
            : base(currentDatabaseDrive, false, gui)
        {
            // Example: with a drive root of "C:\" and a temp name of "tmp3A2F", the suggested
            // folder is "C:\tmp3A2F".
            suggestedPath = Path.Combine(this.currentDatabaseDrive, GetTempName());
            watcher = null;
            archiveExpanded = false;

            this.gui = gui;
            // The UI gets the suggested path before the handlers are attached.
            this.gui.SetSuggestedPath(suggestedPath);
            this.gui.NeedVerifyPath += new PathEventHandler(gui_NeedVerifyPath);
            this.gui.NeedInstructions += new EventHandler(gui_NeedInstructions);
            this.gui.PathDetermined += new PathEventHandler(gui_PathDetermined);
        }
        #endregion Constructor

        #region Public methods
        /// <summary>
        /// Stops watching and removes the suggested folder.
        /// </summary>
        /// <param name="succeeded">
        /// true if the operation succeeded; the suggested folder is then removed
        /// with its contents. Otherwise it is removed only when it is empty.
        /// </param>
        public void Cleanup(bool succeeded)
        {
            // Watching stops first, so the watcher cannot fire while the folder is being deleted.
            StopWatch();

            if (succeeded)
            {
                try
                {
                    // Delete failures are swallowed. Leftover files never make cleanup throw.
                    Directory.Delete(suggestedPath, true);
                }
                catch (Exception)
                {
                }
            }
            else if (Directory.Exists(suggestedPath))
            {
                try
                {
                    // After a failed run only an empty folder is removed, so anything the user
                    // expanded into it stays on disk.
                    if (Directory.GetDirectories(suggestedPath).Length == 0 &&
                        Directory.GetFiles(suggestedPath).Length == 0)
                    {
                        Directory.Delete(suggestedPath);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion Public methods

        #region Protected methods
        protected bool ArchiveExpanded()
        {
            return archiveExpanded;
        }

        /// <summary>
        /// The default returns only a placeholder. Subclasses return the text to show.
        /// </summary>
        protected virtual string GetInstructions()
        {
            return "{0}";
        }

        /// <summary>
        /// Base rule: proceeding is allowed once the watched folder has gained a subdirectory.
        /// </summary>
        protected virtual bool TestUserCanProceed()
        {
            return archiveExpanded;
        }
        #endregion Protected methods

        #region Private methods
        /// <summary>
        /// Borrows the random name of a temp file to use as a folder name. The file itself is
        /// deleted straight away. If the temp file cannot be made, the name falls back to "TEMP";
        /// if it cannot be deleted, its full path is kept. Example:
        /// "...\tmp3A2F.tmp" gives "tmp3A2F".
        /// </summary>
        private static string GetTempName()
        {
            string name = "TEMP";

            try
            {
                name = Path.GetTempFileName();
                File.Delete(name);
                name = Path.GetFileNameWithoutExtension(name);
            }
            catch (Exception)
            {
            }

            return name;
        }

        /// <summary>
        /// The path must be on the same drive root as the database, and an existing folder must be
        /// empty. Each failure raises an alert and leaves the watch and the flag unchanged.
        /// </summary>
        private void gui_NeedVerifyPath(object sender, PathEventArgs e)
        {
            string path = e.Path;
            string root = Path.GetPathRoot(e.Path);

            // The root is compared ignoring case, as drive letters are.
            if (string.Compare(root, currentDatabaseDrive, true) != 0)
            {
                gui.Alert(suggestedPath, new OutOfDatabaseDriveException(root, currentDatabaseDrive));
                return;
            }

            if (Directory.Exists(path))
            {
                if (Directory.GetFiles(path).Length > 0 ||
                    Directory.GetDirectories(path).Length > 0)
                {
                    gui.Alert(suggestedPath, new DirectoryNotEmptyException());
                    return;
                }
            }

            // Proceeding is blocked and the flag reset before the new folder is watched, so an
            // expansion into an earlier folder no longer counts.
            gui.AllowUserToProceed(false);
            archiveExpanded = false;

            // Failures to create or watch the folder are ignored. Without a watcher the flag stays
            // false.
            try
            {
                if (!Directory.Exists(e.Path))
                {
                    Directory.CreateDirectory(e.Path);
                }
                StartWatch(e.Path);
            }
            catch (Exception)
            {
            }

            // The accepted path replaces the suggestion in the UI, but suggestedPath is unchanged.
            // Cleanup only ever removes the original suggested folder.
            gui.SetSuggestedPath(e.Path);
        }

        private void gui_NeedInstructions(object sender, EventArgs e)
        {
            gui.ShowInstructions(GetInstructions());
        }

        /// <summary>
        /// Once the path is fixed, later changes to the folder are no longer tracked.
        /// </summary>
        private void gui_PathDetermined(object sender, PathEventArgs e)
        {
            StopWatch();
        }

        /// <summary>
        /// Any earlier watcher is unhooked and stopped first, so an old folder cannot raise
        /// HandleArchiveExpansion.
        /// </summary>
        private void StartWatch(string path)
        {
            lock (suggestedPath)
            {
                if (watcher != null)
                {
                    watcher.Increased -= new EventHandler(HandleArchiveExpansion);
                    watcher.Stop();
                }

                watcher = new SubdirectoryWatcher(path);
                watcher.Increased += new EventHandler(HandleArchiveExpansion);
                watcher.Start();
            }
        }

        /// <summary>
        /// Does nothing once the watcher is null, so repeated calls from the handlers and from
        /// Cleanup are harmless.
        /// </summary>
        private void StopWatch()
        {
            lock (suggestedPath)
            {
                if (watcher == null)
                {
                    return;
                }

                watcher.Increased -= new EventHandler(HandleArchiveExpansion);
                watcher.Stop();
                watcher = null;
            }
        }

        /// <summary>
        /// The first increase in subdirectories is taken as the expansion. Watching stops, so later
        /// increases are ignored. The final decision goes through TestUserCanProceed, so subclasses
        /// can add conditions.
        /// </summary>
        private void HandleArchiveExpansion(object sender, EventArgs e)
        {
            StopWatch();
            archiveExpanded = true;
            gui.AllowUserToProceed(TestUserCanProceed());
        }
        #endregion Private methods
    }
}
