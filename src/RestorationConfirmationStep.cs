/*
 * Implements the restoration wizard step that shows a summary of the backup (file count and size
 * in bytes) and asks the user to confirm. Instead of navigating itself, it turns the wizard's Back
 * and Next actions into the Canceled and Confirmed events, so a subscriber decides what happens
 * next. SetDatabaseSummary may be called from any thread, because it queues the text box update
 * onto the control's UI thread.
 */
namespace Agilent.B1500.StaDaemon
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	
	/// <summary>
	/// Represents a step of the restoration wizard to make user confirm to restore
	/// the EasyEXPERT database from the specified archive.
	/// </summary>
	public class RestorationConfirmationStep : InteriorStepBase
	{	
		/// <summary>
		/// Matches SetDatabaseSummaryCore's signature so that call can be queued through
		/// BeginInvoke.
		/// </summary>
		private delegate void SetDatabaseSummaryDelegate(int numFiles, long size);
		
		/// <summary>
		/// Occurs when the user cancels the restoration.
		/// </summary>
		public event EventHandler Canceled;
		
		/// <summary>
		/// Occurs when the user confirms the restoration.
		/// </summary>
		public event EventHandler Confirmed;
		
		private Label descriptionLabel;
		private Label confirmationLabel;
		private GroupBox infoGroupBox;
		private TextBox numFilesTextBox;
		private Label sizeLabel;
		private Label numFilesLabel;
		private TextBox sizeTextBox;
		private IContainer components;
		
		/// <summary>
		/// Initializes a new instance of <see cref="RestorationConfirmationStep"/>.
		/// </summary>
		public RestorationConfirmationStep()
		{
			InitializeComponent();
			
			// event handlers must be attached.
			this.Canceled += new EventHandler(Fallback);
			// The no-op Fallback handlers keep both events non-null, so OnBack and OnNext can
			// raise them without a null check.
			this.Confirmed += new EventHandler(Fallback);
		}
		
		/// <summary>
		/// This method overrides <see cref="InteriorStepBase.OnActivate"/>.
		/// </summary>
		protected override void OnActivate()
		{
			SetWizardState(true, true, true, false);
		}
		
		/// <summary>
		/// This method overrides <see cref="InteriorStepBase.OnBack"/>.
		/// </summary>
		protected override void OnBack()
		{
			// Back is reported as a cancellation; this step does not move the wizard itself.
			this.Canceled(this, EventArgs.Empty);
		}
		
		/// <summary>
		/// This method overrides <see cref="InteriorStepBase.OnNext"/>.
		/// </summary>
		protected override void OnNext()
		{
			this.Confirmed(this, EventArgs.Empty);
		}
		
		/// <summary>
		/// Sets the summary of the backup.
		/// </summary>
		/// <param name="numFiles">The number of files in the backup.</param>
		/// <param name="size">The size of the backup.</param>
		public void SetDatabaseSummary(int numFiles, long size)
		{
			// BeginInvoke does not wait, so when called off the UI thread the text boxes are
			// updated later, after this method has returned.
			if(this.InvokeRequired)
			{
				this.BeginInvoke(new SetDatabaseSummaryDelegate(SetDatabaseSummaryCore),
					new object[] {numFiles, size});
				
				return;
			}
			
			SetDatabaseSummaryCore(numFiles, size);
		}
		
		private void SetDatabaseSummaryCore(int numFiles, long size)
		{
			// Both values appear as plain integers, so a size of 1048576 shows as "1048576",
			// matching the "Size (in Bytes)" label.
			this.numFilesTextBox.Text = numFiles.ToString();
			this.sizeTextBox.Text = size.ToString();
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
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.confirmationLabel = new System.Windows.Forms.Label();
			this.infoGroupBox = new System.Windows.Forms.GroupBox();
			this.sizeTextBox = new System.Windows.Forms.TextBox();
			this.numFilesTextBox = new System.Windows.Forms.TextBox();
			this.sizeLabel = new System.Windows.Forms.Label();
			this.numFilesLabel = new System.Windows.Forms.Label();
			this.infoGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// descriptionLabel
			// 
			this.descriptionLabel.Location = new System.Drawing.Point(32, 80);
			this.descriptionLabel.Name = "descriptionLabel";
			this.descriptionLabel.Size = new System.Drawing.Size(520, 24);
			this.descriptionLabel.TabIndex = 3;
			this.descriptionLabel.Text = "Now you are ready to restore " 
				+ "the EasyEXPERT database from the specified backup.";
			// 
			// confirmationLabel
			// 
			this.confirmationLabel.Location = new System.Drawing.Point(24, 240);
			this.confirmationLabel.Name = "confirmationLabel";
			this.confirmationLabel.Size = new System.Drawing.Size(528, 32);
			this.confirmationLabel.TabIndex = 4;
			this.confirmationLabel.Text = "If you really want to replace "
				+ "the current EasyEXPERT database with the backup, "
				+ "click [Next]. Otherwize, click [Cancel] to close this wizard.";
			// 
			// infoGroupBox
			// 
			this.infoGroupBox.Controls.Add(this.sizeTextBox);
			this.infoGroupBox.Controls.Add(this.numFilesTextBox);
			this.infoGroupBox.Controls.Add(this.sizeLabel);
			this.infoGroupBox.Controls.Add(this.numFilesLabel);
			this.infoGroupBox.Location = new System.Drawing.Point(32, 120);
			this.infoGroupBox.Name = "infoGroupBox";
			this.infoGroupBox.Size = new System.Drawing.Size(272, 88);
			this.infoGroupBox.TabIndex = 9;
			this.infoGroupBox.TabStop = false;
			this.infoGroupBox.Text = "Summay of Backup Contents";
			// 
			// sizeTextBox
			// 
			this.sizeTextBox.Location = new System.Drawing.Point(128, 56);
			this.sizeTextBox.Name = "sizeTextBox";
			this.sizeTextBox.ReadOnly = true;
			this.sizeTextBox.Size = new System.Drawing.Size(120, 22);
			this.sizeTextBox.TabIndex = 12;
			this.sizeTextBox.TabStop = false;
			this.sizeTextBox.Text = "(Unknown)";
			// 
			// numFilesTextBox
			// 
			this.numFilesTextBox.Location = new System.Drawing.Point(128, 24);
			this.numFilesTextBox.Name = "numFilesTextBox";
			this.numFilesTextBox.ReadOnly = true;
			this.numFilesTextBox.Size = new System.Drawing.Size(120, 22);
			this.numFilesTextBox.TabIndex = 11;
			this.numFilesTextBox.TabStop = false;
			this.numFilesTextBox.Text = "(Unknown)";
			// 
			// sizeLabel
			// 
			this.sizeLabel.Location = new System.Drawing.Point(24, 56);
			this.sizeLabel.Name = "sizeLabel";
			this.sizeLabel.TabIndex = 10;
			this.sizeLabel.Text = "Size (in Bytes):";
			// 
			// numFilesLabel
			// 
			this.numFilesLabel.Location = new System.Drawing.Point(24, 24);
			this.numFilesLabel.Name = "numFilesLabel";
			this.numFilesLabel.Size = new System.Drawing.Size(104, 23);
			this.numFilesLabel.TabIndex = 9;
			this.numFilesLabel.Text = "Number of Files:";
			// 
			// RestorationConfirmationStep
			// 
			this.Controls.Add(this.infoGroupBox);
			this.Controls.Add(this.confirmationLabel);
			this.Controls.Add(this.descriptionLabel);
			this.Name = "RestorationConfirmationStep";
			this.Subtitle = "Do you really want to replace " 
				+ "the current EasyEXPERT database with the backup?";
			this.Title = "Restoration Confirmation";
			this.Controls.SetChildIndex(this.descriptionLabel, 0);
			this.Controls.SetChildIndex(this.confirmationLabel, 0);
			this.Controls.SetChildIndex(this.infoGroupBox, 0);
			this.infoGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		
		private static void Fallback(object sender, EventArgs e)
		{
		}
	}
}
