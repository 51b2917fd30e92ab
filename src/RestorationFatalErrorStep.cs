namespace Agilent.B1500.StaDaemon
{
	using System;
	using System.ComponentModel;
	using System.Resources;
	using System.Windows.Forms;
	
	/// <summary>
	/// Represents a step of restoration wizard to tell unrecoverable failure.
	/// </summary>
	public class RestorationFatalErrorStep : ExteriorStepBase
	{
		private ErrorReportControl errorReportControl;
		private Container components;
		
		/// <summary>
		/// Initializes a new instance of <see cref="RestorationFatalErrorStep"/>.
		/// </summary>
		/// <param name="e">The error.</param>
		public RestorationFatalErrorStep(Exception e)
		{
			// The error is applied after InitializeComponent, since the report control does not
			// exist before then.
			InitializeComponent();
			
			this.errorReportControl.SetError(e);
		}
		
		/// <summary>
		/// This method overrides <see cref="ExteriorStepBase.OnActivate"/>.
		/// </summary>
		protected override void OnActivate()
		{
			// Back is disabled because a fatal error cannot be retried from here, so Finish is the
			// only way out.
			SetWizardState(false, true, false, true);
		}
		
		/// <summary>
		/// This method overrides <see cref="UserControl.Dispose"/>.
		/// </summary>
		/// <param name="disposing">Whether this method is called from framework.</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.errorReportControl = new ErrorReportControl();
			this.SuspendLayout();
			// 
			// errorReportControl
			// 
			this.errorReportControl.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.errorReportControl.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.errorReportControl.Location = new System.Drawing.Point(216, 136);
			this.errorReportControl.Name = "errorReportControl";
			this.errorReportControl.Size = new System.Drawing.Size(312, 120);
			this.errorReportControl.TabIndex = 8;
			// 
			// RestorationFatalErrorStep
			// 
			this.Controls.Add(this.errorReportControl);
			this.Description = "A fatal problem has been detected" 
				+ " during the restoration of the EasyEXPERT database." 
				+ " The operation cannot be continued.";
			this.Instruction = "To close this wizard, click [Finish].";
			this.Name = "RestorationFatalErrorStep";
			this.Title = "Cannot complete the EasyEXPERT Database Restoration Wizard";
			this.Controls.SetChildIndex(this.errorReportControl, 0);
			this.ResumeLayout(false);
		}
	}
}
