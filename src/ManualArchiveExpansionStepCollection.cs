/*
 * Connects three wizard pages (manual path entry, backup directory inspection and restoration
 * confirmation) to the coordinators that drive them through the two coordinator UI interfaces.
 * Events from the pages are re-raised as this object's own events, with this object as sender.
 * Calls from the coordinators move the wizard from page to page. The manual page leads to
 * inspection, either through its own NextStep link or through ShowInspectionUI. Confirm moves on
 * to the confirmation page, and a cancel there comes back out as NeedSelectBackupType.
 */
using System;

namespace Agilent.B1500.StaDaemon
{
    public class ManualArchiveExpansionStepCollection :
        IManualArchiveExpansionCoordinatorUI,
        IBackupDirectoryDiscoveryCoordinatorUI
    {
        /// <summary>
        /// Host of the pages; ShowInspectionUI and Confirm switch pages by calling SetStep on it.
        /// </summary>
        private Wizard wizard;
        /// <summary>
        /// The three pages are created in the constructor and assigned nowhere else, so each event
        /// wiring below stays valid for this object's lifetime.
        /// </summary>
        private ManualArchiveExpansionStep manualStep;
        private BackupDirectoryInspectionStep inspectionStep;
        private RestorationConfirmationStep confirmationStep;

        public event PathEventHandler NeedVerifyPath;
        public event EventHandler NeedInstructions;
        public event PathEventHandler PathDetermined;
        public event EventHandler NeedPerformInspection;
        public event EventHandler InspectionAborted;
        public event EventHandler RestorationConfirmed;
        public event EventHandler NeedSelectBackupType;
        public event EventHandler NeedPerformCopy;
        public event EventHandler CopyAborted;

        public ManualArchiveExpansionStepCollection(Wizard wizard)
        {
            if (wizard == null)
            {
                throw new ArgumentNullException();
            }

            this.wizard = wizard;
            this.manualStep = new ManualArchiveExpansionStep();
            this.inspectionStep = new BackupDirectoryInspectionStep();
            this.confirmationStep = new RestorationConfirmationStep();
            // PathSet is passed on as NeedVerifyPath and UserProceeded as PathDetermined. The
            // confirmation page's Canceled is passed on as NeedSelectBackupType, not as an abort
            // event.
            this.manualStep.PathSet += new PathEventHandler(manualStep_PathSet);
            this.manualStep.NeedInstructions += new EventHandler(manualStep_NeedInstructions);
            this.manualStep.UserProceeded += new PathEventHandler(manualStep_UserProceeded);
            this.inspectionStep.NeedPerformInspection += new EventHandler(inspectionStep_NeedPerformInspection);
            this.inspectionStep.InspectionAborted += new EventHandler(inspectionStep_InspectionAborted);
            this.confirmationStep.Confirmed += new EventHandler(confirmationStep_Confirmed);
            this.confirmationStep.Canceled += new EventHandler(confirmationStep_Canceled);

            // Lets the manual page advance to inspection by itself. No NextStep is set here for
            // the inspection page, so the confirmation page is reached only through Confirm.
            this.manualStep.NextStep = inspectionStep;

            // Every public event gets a no-op handler, so the handlers below and ShowInspectionUI
            // can raise them without a null check even when no coordinator has subscribed.
            this.NeedVerifyPath += new PathEventHandler(Fallback);
            this.NeedInstructions += new EventHandler(Fallback);
            this.PathDetermined += new PathEventHandler(Fallback);
            this.NeedPerformInspection += new EventHandler(Fallback);
            this.InspectionAborted += new EventHandler(Fallback);
            this.RestorationConfirmed += new EventHandler(Fallback);
            this.NeedSelectBackupType += new EventHandler(Fallback);
            this.NeedPerformCopy += new EventHandler(Fallback);
            this.CopyAborted += new EventHandler(Fallback);
        }

        /// <summary>
        /// The wizard starts on the manual page.
        /// </summary>
        public WizardStep FirstStep
        {
            get
            {
                return this.manualStep;
            }
        }

        /// <summary>
        /// Inspection progress is shown on the inspection page, so that page's listener is handed
        /// out for the coordinator to report into.
        /// </summary>
        public IProgressListener ProgressListener
        {
            get
            {
                return this.inspectionStep.ProgressListener;
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        // IManualArchiveExpansionCoordinatorUI members
        ///////////////////////////////////////////////////////////////////////////////////////////////

        public void InitializeProgress()
        {
        }

        public void AllowUserToProceed(bool allow)
        {
            this.manualStep.AllowUserToProceed(allow);
        }

        /// <summary>
        /// The suggested path goes into the manual page's Path, which ShowInspectionUI later reads
        /// back for PathDetermined.
        /// </summary>
        public void SetSuggestedPath(string path)
        {
            this.manualStep.Path = path;
        }

        public void Alert(string suggestedPath, Exception e)
        {
            this.manualStep.Alert(suggestedPath, e);
        }

        public void ShowInstructions(string instructionFormat)
        {
            this.manualStep.ShowInstructions(instructionFormat);
        }

        /// <summary>
        /// Instructions are hidden and PathDetermined is raised with the page's current Path before
        /// the wizard switches. Subscribers therefore get the final path while the manual page is
        /// still the current step.
        /// </summary>
        public void ShowInspectionUI()
        {
            this.manualStep.HideInstructions();
            this.PathDetermined(this, new PathEventArgs(this.manualStep.Path));
            this.wizard.SetStep(this.inspectionStep);
        }

        /// <summary>
        /// The file count and byte size are stored on the confirmation page before it is shown, so
        /// the page has them when it appears.
        /// </summary>
        public void Confirm(int numFiles, long size)
        {
            this.confirmationStep.SetDatabaseSummary(numFiles, size);
            this.wizard.SetStep(this.confirmationStep);
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        // IBackupDirectoryDiscoveryCoordinatorUI members
        ///////////////////////////////////////////////////////////////////////////////////////////////
        public void ShowCopyUI()
        {
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////
        // WizardStep event handlers
        ///////////////////////////////////////////////////////////////////////////////////////////////
        private void manualStep_PathSet(object sender, PathEventArgs e)
        {
            // The page's args object is passed through unchanged, so the path keeps the
            // null-to-empty rule of PathEventArgs.
            this.NeedVerifyPath(this, e);
        }

        private void manualStep_NeedInstructions(object sender, EventArgs e)
        {
            this.NeedInstructions(this, EventArgs.Empty);
        }

        private void manualStep_UserProceeded(object sender, PathEventArgs e)
        {
            this.PathDetermined(this, e);
        }

        private void inspectionStep_NeedPerformInspection(object sender, EventArgs e)
        {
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

        private void confirmationStep_Canceled(object sender, EventArgs e)
        {
            // Cancel on the confirmation page is reported as NeedSelectBackupType.
            this.NeedSelectBackupType(this, EventArgs.Empty);
        }

        /// <summary>
        /// No-op targets for the default subscriptions; there are two overloads because
        /// PathEventHandler and EventHandler need different signatures.
        /// </summary>
        private static void Fallback(object sender, EventArgs e) { }
        private static void Fallback(object sender, PathEventArgs e) { }
    }
}
