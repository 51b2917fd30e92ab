namespace Agilent.B1500.StaDaemon
{
	using System;
	using System.ComponentModel;
	using System.Resources;
	using System.Drawing;

	using System.Windows.Forms;
	
	/// <summary>
	/// Represents a step of the restoration wizard to tell how to use it.
	/// </summary>
	public class RestorationWelcomeStep : ExteriorStepBase
	{
		private Label noteLabel;
		private Container components;
		
		/// <summary>
		/// Initializes a new instance of <see cref="RestorationWelcomeStep"/>.
		/// </summary>
		public RestorationWelcomeStep()
		{
			// The text and watermark image come from InitializeComponent, which loads the image
			// from the resources of this type.
			InitializeComponent();
		}
		
		/// <summary>
		/// This method overrides <see cref="ExteriorStepBase.OnActivate"/>.
		/// </summary>
		protected override void OnActivate()
		{
			// This is the first step, so Back is off and Finish is not offered, only Next or
			// Cancel.
			SetWizardState(false, true, true, false);
		}
		
		/// <summary>
		/// This method overrides <see cref="Control.Dispose"/>.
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
			this.noteLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// noteLabel
			// 
			this.noteLabel.Font = new Font("Tahoma", 9F, FontStyle.Bold, 
				GraphicsUnit.Point, ((System.Byte)(0)));
			this.noteLabel.Location = new System.Drawing.Point(208, 128);
			this.noteLabel.Name = "noteLabel";
			this.noteLabel.Size = new System.Drawing.Size(328, 120);
			this.noteLabel.TabIndex = 8;
			this.noteLabel.Text = "Note: Database restoration process will replace "
				+ "your current EasyEXPERT database with the specified backup database. "
				+ "Creating a backup for the current EasyEXPERT database before restoration "
				+ "is strongly recommended. To create a backup, click [Cancel] and run "
				+ "EasyEXPERT Database Backup Creation Wizard from the [Option] menu.";
			//
			// RestorationWelcomeStep
			//
			this.Controls.Add(this.noteLabel);
			this.Description = "This wizard guides you through "
				+ "the restoration of the EasyEXPERT database "
				+ "from a backup file.";
			this.Instruction = "To continue, click [Next].";
			this.Name = "RestorationWelcomeStep";
			this.Title = "Welcome to the EasyEXPERT Database Restoration Wizard";
			ResourceManager resources = new ResourceManager(typeof(RestorationWelcomeStep));
			this.WaterMark = ((Image)(resources.GetObject("$this.WaterMark")));
			this.Controls.SetChildIndex(this.noteLabel, 0);
			this.ResumeLayout(false);
		}
	}
}
