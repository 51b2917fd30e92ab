using System;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Adapts the four wizard steps of a restore from a backup folder (path selection, inspection,
    /// confirmation, copy) to IBackupDirectoryDiscoveryCoordinatorUI. Step events are raised again
    /// with this object as sender.
    /// </summary>
    public class BackupDirectoryDiscoveryStepCollection :
        IBackupDirectoryDiscoveryCoordinatorUI
    {
        private Wizard wizard;
        private BackupDirectoryPathSelectionStep pathSelectionStep;
        private BackupDirectoryInspectionStep inspectionStep;
        private RestorationConfirmationStep confirmationStep;
        private XdbArchiveExpansionStep copyStep;

        // current step's IProgressListener
        private IProgressListener progressListener;

        public event PathEventHandler PathDetermined;
        public event EventHandler NeedPerformInspection;
        public event EventHandler InspectionAborted;
        public event EventHandler NeedSelectBackupType;
        public event EventHandler RestorationConfirmed;
        public event EventHandler NeedPerformCopy;
        public event EventHandler CopyAborted;

        public BackupDirectoryDiscoveryStepCollection(Wizard wizard)
        {
            if (wizard == null)
            {
                throw new ArgumentNullException();
            }

            this.wizard = wizard;
            this.pathSelectionStep = new BackupDirectoryPathSelectionStep();
            this.inspectionStep = new BackupDirectoryInspectionStep();
            this.confirmationStep = new RestorationConfirmationStep();

            // The copy step is the expansion step of the XDB restore under its own header.
            this.copyStep = new XdbArchiveExpansionStep();
            this.copyStep.Title = "Backup Folder Copy";
            this.copyStep.Subtitle = "Copying the specified backup folder to the database drive. Please wait...";

            this.pathSelectionStep.PathDetermined += new PathEventHandler(pathSelectionStep_PathDetermined);
            this.inspectionStep.NeedPerformInspection += new EventHandler(inspectionStep_NeedPerformInspection);
            this.inspectionStep.InspectionAborted += new EventHandler(inspectionStep_InspectionAborted);
            this.confirmationStep.Confirmed += new EventHandler(confirmationStep_Confirmed);
            this.confirmationStep.Canceled += new EventHandler(confirmationStep_Canceled);
            this.copyStep.NeedPerformExpansion += new EventHandler(copyStep_NeedPerformExpansion);
            this.copyStep.ExpansionAborted += new EventHandler(copyStep_ExpansionAborted);

            // The chain gives each step its Back target; Confirm and ShowCopyUI set their steps on
            // the wizard directly.
            this.pathSelectionStep.NextStep = this.inspectionStep;
            this.inspectionStep.NextStep = this.confirmationStep;
            this.confirmationStep.NextStep = this.copyStep;

            this.progressListener = this.inspectionStep.ProgressListener;

            // Every public event gets a no-op subscriber so the handlers below can raise it
            // without a null check.
            this.PathDetermined += new PathEventHandler(Fallback);
            this.NeedPerformInspection += new EventHandler(Fallback);
            this.InspectionAborted += new EventHandler(Fallback);
            this.NeedSelectBackupType += new EventHandler(Fallback);
            this.RestorationConfirmed += new EventHandler(Fallback);
            this.NeedPerformCopy += new EventHandler(Fallback);
            this.CopyAborted += new EventHandler(Fallback);
        }

        public WizardStep FirstStep
        {
            get { return this.pathSelectionStep; }
        }

        public IProgressListener ProgressListener
        {
            get { return this.progressListener; }
        }

        /// <summary>
        /// Resets only the copy step's progress display. The inspection step resets its own display
        /// when activated.
        /// </summary>
        public void InitializeProgress()
        {
            this.copyStep.InitializeUIState();
        }

        public void Confirm(int numFiles, long size)
        {
            this.confirmationStep.SetDatabaseSummary(numFiles, size);
            this.wizard.SetStep(this.confirmationStep);
        }

        public void ShowCopyUI()
        {
            this.wizard.SetStep(this.copyStep);
        }

        private void pathSelectionStep_PathDetermined(object sender, PathEventArgs e)
        {
            this.PathDetermined(this, e);
        }

        /// <summary>
        /// The listener is switched before the event is raised, so a handler that reads
        /// ProgressListener reports to the step now running. The copy does the same.
        /// </summary>
        private void inspectionStep_NeedPerformInspection(object sender, EventArgs e)
        {
            this.progressListener = this.inspectionStep.ProgressListener;
            this.NeedPerformInspection(this, EventArgs.Empty);
        }

        private void inspectionStep_InspectionAborted(object sender, EventArgs e)
        {
            this.InspectionAborted(this, EventArgs.Empty);
        }

        private void confirmationStep_Confirmed(object sender, EventArgs e)
        {
            this.RestorationConfirmed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Cancelling the confirmation leads back to backup-type selection.
        /// </summary>
        private void confirmationStep_Canceled(object sender, EventArgs e)
        {
            this.NeedSelectBackupType(this, EventArgs.Empty);
        }

        private void copyStep_NeedPerformExpansion(object sender, EventArgs e)
        {
            this.progressListener = this.copyStep.ProgressListener;
            this.NeedPerformCopy(this, EventArgs.Empty);
        }

        private void copyStep_ExpansionAborted(object sender, EventArgs e)
        {
            this.CopyAborted(this, EventArgs.Empty);
        }

        private static void Fallback(object sender, EventArgs e) { }
        private static void Fallback(object sender, PathEventArgs e) { }
    }
}
