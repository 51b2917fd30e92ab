using System;
using System.Drawing;
using System.ComponentModel;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
	/// <summary>
	/// Wizard step reporting a fatal error during the backup creation.
	/// </summary>
	public class BackupFatalErrorStep : ExteriorStepBase
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        private ErrorReportControl errorReportControl;

		/// <summary>
		/// The exception goes to the report control at construction, so the error is already shown
		/// when the step first activates.
		/// </summary>
		public BackupFatalErrorStep(Exception e)
			: base()
		{
			// Required for Windows Form Designer support
			InitializeComponent();

            errorReportControl.SetError(e);
		}

		/// <summary>
		/// The flags differ from the interior steps, where the fourth is always false. Here it is
		/// true, and the text tells the user to close with [Finish].
		/// </summary>
		protected override void OnActivate()
		{
			SetWizardState(false, true, false, true);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.errorReportControl = new ErrorReportControl();
            this.SuspendLayout();
            // 
            // errorReportControl
            // 
            this.errorReportControl.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.errorReportControl.Font = new System.Drawing.Font("Tahoma", 9.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.errorReportControl.Location = new System.Drawing.Point(216, 136);
            this.errorReportControl.Name = "errorReportControl";
            this.errorReportControl.Size = new System.Drawing.Size(312, 120);
            this.errorReportControl.TabIndex = 8;
            // 
            // BackupFatalErrorStep
            // 
            this.Controls.Add(this.errorReportControl);
            this.Description = "A fatal problem has been detected during the creation of a backup for the EasyEXPE" +
                "RT database. The operation cannot be continued.";
            this.Instruction = "To close this wizard, click [Finish].";
            this.Name = "BackupFatalErrorStep";
            this.Title = "Cannot complete the EasyEXPERT Database Backup Creation Wizard";
            this.Controls.SetChildIndex(this.errorReportControl, 0);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
