/*
 * Builds the dialog's controls first, then passes the database path and workspace list to the
 * report control, which does all the showing; the dialog itself keeps no data and only closes.
 */
using System.Windows.Forms;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Modal dialog that lists the workspaces of a database through a DatabaseSummaryReportControl.
    /// </summary>
    public class DatabaseSummaryDialog : Form
    {
        private DatabaseSummaryReportControl summaryReportControl;
        private Button closeButton;
        private System.ComponentModel.Container components = null;

        public DatabaseSummaryDialog(string path, DatabaseInspector.WorkspaceInfo[] workspaces)
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the report control.
            summaryReportControl.SetDatabaseSummary(path, workspaces);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Close is both the accept and cancel button, so Enter, Esc or a click each end ShowDialog
        /// with OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.summaryReportControl = new DatabaseSummaryReportControl();
            this.closeButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // summaryReportControl
            // 
            this.summaryReportControl.Location = new System.Drawing.Point(12, 12);
            this.summaryReportControl.Name = "summaryReportControl";
            this.summaryReportControl.Size = new System.Drawing.Size(480, 300);
            this.summaryReportControl.TabIndex = 1;
            // 
            // closeButton
            // 
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.closeButton.Location = new System.Drawing.Point(417, 324);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 0;
            this.closeButton.Text = "Close";
            // 
            // DatabaseSummaryDialog
            // 
            this.AcceptButton = this.closeButton;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(504, 359);
            this.Controls.Add(this.summaryReportControl);
            this.Controls.Add(this.closeButton);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DatabaseSummaryDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Database Summary";
            this.ResumeLayout(false);
        }
    }
}
