/*
 * Lays out the report control and an OK button, then hands the exception to the control, which
 * renders it; the dialog itself keeps no state.
 */
using System;
using System.Windows.Forms;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Modal dialog that shows an error and its inner errors through an ErrorReportControl.
    /// </summary>
    public class ErrorReportDialog : Form
    {
        private ErrorReportControl errorReportControl;
        private Button okButton;
        private System.ComponentModel.Container components = null;

        public ErrorReportDialog(Exception e)
        {
            InitializeComponent();
            // Works only after InitializeComponent has created the control.
            errorReportControl.SetError(e);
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
        /// OK is both the accept and cancel button, so Enter and Esc both close with DialogResult
        /// OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.errorReportControl = new ErrorReportControl();
            this.okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // errorReportControl
            // 
            this.errorReportControl.Location = new System.Drawing.Point(12, 12);
            this.errorReportControl.Name = "errorReportControl";
            this.errorReportControl.Size = new System.Drawing.Size(400, 160);
            this.errorReportControl.TabIndex = 1;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(337, 184);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            // 
            // ErrorReportDialog
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.okButton;
            this.ClientSize = new System.Drawing.Size(424, 219);
            this.Controls.Add(this.errorReportControl);
            this.Controls.Add(this.okButton);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ErrorReportDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Error";
            this.ResumeLayout(false);
        }
    }
}
