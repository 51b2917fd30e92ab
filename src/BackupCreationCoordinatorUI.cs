/*
 * Wizard form for creating a backup. It opens on a welcome page linked to the first page of an
 * archive-creation step collection, and it exposes that collection as the archive coordinator's
 * UI. Completion and fatal errors replace the current page. Every error is also shown in a modal
 * report dialog, which is marshalled to the form's thread when needed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.B1500.StaDaemon
{
    public class BackupCreationCoordinatorUI : Wizard, IBackupCreationCoordinatorUI
    {
        private XdbArchiveCreationStepCollection xdbCreationUI;
        private System.ComponentModel.Container components = null;

        public BackupCreationCoordinatorUI()
        {
            InitializeComponent();

            xdbCreationUI = new XdbArchiveCreationStepCollection();

            WizardStep welcomeStep = new BackupWelcomeStep();
            // Setting NextStep also sets the collection's first step to link back to the welcome
            // page.
            welcomeStep.NextStep = xdbCreationUI.FirstStep;

            SetStep(welcomeStep);
        }

        public IXdbArchiveCreationCoordinatorUI XdbArchiveCreationCoordinatorUI
        {
            get
            {
                return xdbCreationUI;
            }
        }

        /// <summary>
        /// This explicit implementation forwards the interface's event to the form's own Closed
        /// event.
        /// </summary>
        event EventHandler IBackupCreationCoordinatorUI.Closed
        {
            add
            {
                Closed += value;
            }

            remove
            {
                Closed -= value;
            }
        }

        public void Complete()
        {
            SetStep(new BackupCompletionStep());
        }

        public void ShowFatalError(Exception e)
        {
            // The dialog is shown before the page switch, and both paths of ShowErrorDialog wait
            // for it to close, so the fatal-error page appears only after the user dismisses the
            // dialog.
            ShowErrorDialog(e);

            SetStep(new BackupFatalErrorStep(e));
        }

        public void ShowError(Exception e)
        {
            ShowErrorDialog(e);
        }

        private delegate void ShowErrorDialogDelegate(Exception e);

        private void ShowErrorDialog(Exception e)
        {
            if (InvokeRequired)
            {
                // Invoke, unlike BeginInvoke, waits for the dialog to close, so a caller on a
                // worker thread blocks until the user dismisses it.
                Invoke(new ShowErrorDialogDelegate(ShowErrorDialogCore), new object[] { e });
            }
            else
            {
                ShowErrorDialogCore(e);
            }
        }

        private void ShowErrorDialogCore(Exception e)
        {
            using (ErrorReportDialog errorReportDialog = new ErrorReportDialog(e))
            {
                errorReportDialog.ShowDialog(this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(581, 335);
			this.Name = "BackupCreationCoordinatorUI";
			this.Text = "EasyEXPERT Database Backup Creation Wizard";
		}
	}
}
