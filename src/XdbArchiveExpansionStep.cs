namespace Agilent.B1500.StaDaemon
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Wizard step that requests the expansion when shown. It reports progress through an embedded
    /// ProgressReportControl, which is also its IProgressListener. Unlike the inspection step it
    /// leaves its display alone on activation; the coordinator resets it through
    /// InitializeUIState.
    /// </summary>
    public class XdbArchiveExpansionStep : InteriorStepBase
    {
        private EventHandler needPerformExpansion;

        private EventHandler expansionAborted;

        private ProgressReportControl progressReportControl;
        private System.ComponentModel.IContainer components;

        public event EventHandler NeedPerformExpansion
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                this.needPerformExpansion += value;
                System.Threading.Monitor.Exit(this);
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                this.needPerformExpansion -= value;
                System.Threading.Monitor.Exit(this);
            }
        }

        public event EventHandler ExpansionAborted
        {
            add
            {
                System.Threading.Monitor.Enter(this);
                this.expansionAborted += value;
                System.Threading.Monitor.Exit(this);
            }
            remove
            {
                System.Threading.Monitor.Enter(this);
                this.expansionAborted -= value;
                System.Threading.Monitor.Exit(this);
            }
        }

        public XdbArchiveExpansionStep()
        {
            InitializeComponent();

            this.progressReportControl.Aborted += new EventHandler(progressReportControl_Aborted);
            this.progressReportControl.Retried += new EventHandler(progressReportControl_Retried);
        }

        /// <summary>
        /// Every wizard button is disabled while the expansion runs.
        /// </summary>
        protected override void OnActivate()
        {
            this.SetWizardState(false, false, false, false);

            if (this.needPerformExpansion != null)
            {
                this.needPerformExpansion(this, System.EventArgs.Empty);
            }
        }

        public IProgressListener ProgressListener
        {
            get { return this.progressReportControl; }
        }

        public void InitializeUIState()
        {
            this.progressReportControl.InitializeUIState();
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
            // After an abort the user may go back to the confirmation step or cancel.
            this.SetWizardState(true, false, true, false);
            if (this.expansionAborted != null)
            {
                this.expansionAborted(this, EventArgs.Empty);
            }
        }

        private void progressReportControl_Retried(object sender, EventArgs e)
        {
            this.SetWizardState(false, false, false, false);
            if (this.needPerformExpansion != null)
            {
                this.needPerformExpansion(this, EventArgs.Empty);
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

            // XdbArchiveExpansionStep
            this.Name = "XdbArchiveExpansionStep";
            this.Subtitle = "Expanding the specified backup file. Please wait...";
            this.Title = "Backup File Expansion";

            this.Controls.SetChildIndex(this.progressReportControl, 0);
            this.ResumeLayout (false);
        }
        #endregion
    }
}
