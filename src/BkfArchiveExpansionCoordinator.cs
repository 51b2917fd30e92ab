using System;
using System.Diagnostics;
using System.Resources;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Coordinates the manual expansion of a BKF archive with the system
    /// backup utility.
    /// </summary>
    public class BkfArchiveExpansionCoordinator : ManualArchiveExpansionCoordinatorBase
    {
        #region Member fields
        /// <summary>
        /// Null until the tool has been started. It is assigned on the background thread that runs
        /// RunNtBackup.
        /// </summary>
        private Process ntBackupProcess;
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
        public BkfArchiveExpansionCoordinator(
            string currentDatabaseDrive,
            IManualArchiveExpansionCoordinatorUI gui)
            : base(currentDatabaseDrive, gui)
        {
            ntBackupProcess = null;
            // Proceeding is blocked from the start, until both the tool and the expansion
            // conditions are met.
            gui.AllowUserToProceed(false);
        }
        #endregion Constructor

        #region ManualArchiveExpansionCoordinatorBase overrides
        /// <summary>
        /// Fetching the instructions also launches the backup tool, unless an earlier instance is
        /// still running.
        /// </summary>
        protected override string GetInstructions()
        {
            BeginRunNtBackup();

            ResourceManager resources = new ResourceManager(typeof(BkfArchiveExpansionCoordinator));
            return resources.GetString("Agilent.B1500.StaDaemon.BkfArchiveExpansionCoordinator.Instructions");
        }

        /// <summary>
        /// Proceeding is allowed when the tool exited with code 0, or was never started, and the
        /// folder has been expanded.
        /// </summary>
        protected override bool TestUserCanProceed()
        {
            return (NtBackupSucceeded() || NtBackupNotRun()) && ArchiveExpanded();
        }
        #endregion ManualArchiveExpansionCoordinatorBase overrides

        #region Private methods
        private void BeginRunNtBackup()
        {
            // A new run starts only when none has been started or the previous one has exited.
            if (ntBackupProcess == null || ntBackupProcess.HasExited)
            {
                RunNtBackupDelegate runNtBackup = new RunNtBackupDelegate(RunNtBackup);
                // Runs on a thread-pool thread. OnNtBackupEnded runs there too, after the tool
                // exits or fails to start.
                runNtBackup.BeginInvoke(new AsyncCallback(OnNtBackupEnded), runNtBackup);
            }
        }

        private void RunNtBackup()
        {
            try
            {
                Process previous = ntBackupProcess;
                ntBackupProcess = Process.Start("ntbackup.exe");
                // The earlier run has exited; its process object is released.
                if (previous != null)
                {
                    previous.Close();
                }
                ntBackupProcess.WaitForExit();
            }
            catch (Exception e)
            {
                // A start or wait failure is reported as a fatal error; after a start failure,
                // ntBackupProcess keeps its earlier value.
                FireFatalErrorOccured(e);
            }
        }

        private bool NtBackupSucceeded()
        {
            if (ntBackupProcess == null)
            {
                return false;
            }

            // Success means the tool has exited with code 0. A process that is still running
            // counts as not succeeded.
            return ntBackupProcess.HasExited && ntBackupProcess.ExitCode == 0;
        }

        private bool NtBackupNotRun()
        {
            return ntBackupProcess == null;
        }

        /// <summary>
        /// Re-evaluated when the tool ends. Proceeding is allowed only if the tool succeeded and
        /// the folder was already expanded.
        /// </summary>
        private void OnNtBackupEnded(IAsyncResult ar)
        {
            ((RunNtBackupDelegate) ar.AsyncState).EndInvoke(ar);
            if (NtBackupSucceeded() && ArchiveExpanded())
            {
                gui.AllowUserToProceed(true);
                return;
            }

            gui.AllowUserToProceed(false);
        }
        #endregion Private methods

        private delegate void RunNtBackupDelegate();
    }
}
