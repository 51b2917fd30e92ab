namespace Agilent.B1500.StaDaemon
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Wizard step that requests the inspection when shown. It reports progress through an embedded
    /// ProgressReportControl, which is also its IProgressListener.
    /// </summary>
    public class BackupDirectoryInspectionStep : InteriorStepBase
    {
        private EventHandler needPerformInspection;

        private EventHandler inspectionAborted;

        private ProgressReportControl progressReportControl;
        private System.ComponentModel.IContainer components;

        public event EventHandler NeedPerformInspection
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                this.needPerformInspection += value;
                System.Threading.Monitor.Exit(this);
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                this.needPerformInspection -= value;
                System.Threading.Monitor.Exit(this);
            }
        }

        public event EventHandler InspectionAborted
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                this.inspectionAborted += value;
                System.Threading.Monitor.Exit(this);
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                this.inspectionAborted -= value;
                System.Threading.Monitor.Exit(this);
            }
        }

        public BackupDirectoryInspectionStep()
        {
            InitializeComponent();

            this.progressReportControl.Aborted += new EventHandler(progressReportControl_Aborted);
            this.progressReportControl.Retried += new EventHandler(progressReportControl_Retried);
        }

        /// <summary>
        /// Each activation clears the previous run's progress display and sets all four wizard
        /// flags false. It then asks for the inspection, and nothing is requested if there is no
        /// subscriber.
        /// </summary>
        protected override void OnActivate()
        {
            this.progressReportControl.InitializeUIState();
            this.SetWizardState(false, false, false, false);

            if (this.needPerformInspection != null)
            {
                this.needPerformInspection(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns the control itself, so progress calls made through this listener land on this
        /// step's display.
        /// </summary>
        public IProgressListener ProgressListener
        {
            get { return this.progressReportControl; }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void progressReportControl_Aborted(object sender, EventArgs e)
        {
            // After an abort, the flags take the values the path selection step starts with. This
            // happens before subscribers hear of the abort.
            this.SetWizardState(true, false, true, false);
            if (this.inspectionAborted != null)
            {
                this.inspectionAborted(this, EventArgs.Empty);
            }
        }

        private void progressReportControl_Retried(object sender, EventArgs e)
        {
            // Retry restores the running state and requests the inspection again. It does not
            // reset the progress display.
            this.SetWizardState(false, false, false, false);
            if (this.needPerformInspection != null)
            {
                this.needPerformInspection(this, EventArgs.Empty);
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressReportControl = new ProgressReportControl();
            this.SuspendLayout();

            // 
            // progressReportControl
            // 
            this.progressReportControl.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.progressReportControl.Location = new System.Drawing.Point(40, 88);
            this.progressReportControl.Name = "progressReportControl";
            this.progressReportControl.Size = new System.Drawing.Size(500, 128);
            this.progressReportControl.TabIndex = 3;
            this.Controls.Add(this.progressReportControl);

            // BackupDirectoryInspectionStep
            this.Name = "BackupDirectoryInspectionStep";
            this.Subtitle = "Inspecting the content of the specified backup folder. Please wait...";
            this.Title = "Backup Folder Inspection";

            this.Controls.SetChildIndex(this.progressReportControl, 0);
            this.ResumeLayout (false);
        }
        #endregion
    }
}
