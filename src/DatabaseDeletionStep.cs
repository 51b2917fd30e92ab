/*
 * Wizard page that asks its host to delete the old database, shows progress and abort/retry
 * through an embedded progress control, and then offers an application library update checkbox.
 * Activation resets the page and raises NeedDeleteDatabase. The host reports progress through
 * ProgressListener and then calls ConfirmNeedApplicationLibraryUpdate, possibly from a worker
 * thread. Next raises ApplicationLibraryUpdateChoosen with the checkbox state, and abort and retry
 * from the progress control are passed on as events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.B1500.StaDaemon {
	public class DatabaseDeletionStep : InteriorStepBase {
		private System.Windows.Forms.CheckBox updateApplicationLibraryCheckBox;
		private System.Windows.Forms.Label updateApplicationLibraryLabel;
		private ProgressReportControl progressReportControl;
		private System.ComponentModel.Container components = null;

		public event EventHandler NeedDeleteDatabase;

		public event EventHandler DatabaseDeletionAborted;

		public event EventHandler DatabaseDeletionRetried;

		public event ChoiceEventHandler ApplicationLibraryUpdateChoosen;

		/// <summary>
		/// Each event gets an empty handler here, so the unguarded raises below never meet a null
		/// delegate, even when the host subscribes to none.
		/// </summary>
		public DatabaseDeletionStep() {
			InitializeComponent();

			progressReportControl.Aborted += this.OnProgressReportControlAborted;
			progressReportControl.Retried += this.OnProgressReportControlRetried;

			this.NeedDeleteDatabase += this.AsNeedDeleteDatabaseFallback;
			this.DatabaseDeletionAborted += this.AsDatabaseDeletionAbortedFallback;
			this.DatabaseDeletionRetried += this.AsDatabaseDeletionRetriedFallback;
			this.ApplicationLibraryUpdateChoosen += this.AsApplicationLibraryUpdateChoosenFallback;
		}

		/// <summary>
		/// The checkbox and label are hidden again so that a revisited page starts from the same
		/// state before deletion is requested.
		/// </summary>
		protected override void OnActivate() {
			this.progressReportControl.InitializeUIState();
			this.updateApplicationLibraryLabel.Visible = false;
			this.updateApplicationLibraryCheckBox.Visible = false;
			SetWizardState( false, false, false, false );

			NeedDeleteDatabase( this, EventArgs.Empty );
		}

		protected override void OnNext() {
			SetWizardState( false, false, false, false );
			ApplicationLibraryUpdateChoosen( this, new ChoiceEventArgs( this.updateApplicationLibraryCheckBox.Checked ) );
		}

		public IProgressListener ProgressListener {
			get { return this.progressReportControl; }
		}

		/// <summary>
		/// BeginInvoke queues the update on the control's thread and returns at once, so a worker
		/// thread can call this without blocking. On the UI thread the change is applied
		/// immediately.
		/// </summary>
		public void ConfirmNeedApplicationLibraryUpdate(bool databaseDeleted) {
			if ( this.InvokeRequired ) {
				this.BeginInvoke( new ConfirmNeedApplicationLibraryUpdateDelegate( this.ConfirmNeedApplicationLibraryUpdateCore ), new object[] {databaseDeleted} );
			}
			else {
				ConfirmNeedApplicationLibraryUpdateCore( databaseDeleted );
			}
		}

		private void ConfirmNeedApplicationLibraryUpdateCore(bool databaseDeleted) {
			this.updateApplicationLibraryLabel.Visible = true;
			this.updateApplicationLibraryCheckBox.Visible = true;
			// The first wizard flag is the negation of databaseDeleted, so it is true only when no
			// deletion took place.
			SetWizardState( !databaseDeleted, true, true, false );
		}

		private void OnProgressReportControlAborted(object sender, EventArgs e) {
			SetWizardState( true, false, true, false );
			DatabaseDeletionAborted( this, EventArgs.Empty );
		}

		/// <summary>
		/// A retry hides the update choice, because it is shown again only when
		/// ConfirmNeedApplicationLibraryUpdate is next called.
		/// </summary>
		private void OnProgressReportControlRetried(object sender, EventArgs e) {
			this.updateApplicationLibraryLabel.Visible = false;
			this.updateApplicationLibraryCheckBox.Visible = false;
			SetWizardState( false, false, false, false );
			DatabaseDeletionRetried( this, EventArgs.Empty );
		}

		private delegate void ConfirmNeedApplicationLibraryUpdateDelegate(bool databaseDeleted);

		#region WindowsFormsDesignerGenerated
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent() {
			this.updateApplicationLibraryCheckBox = new System.Windows.Forms.CheckBox();
			this.updateApplicationLibraryLabel = new System.Windows.Forms.Label();
			this.progressReportControl = new Agilent.B1500.StaDaemon.ProgressReportControl();
			this.SuspendLayout();
			// 
			// updateApplicationLibraryCheckBox
			// 
			this.updateApplicationLibraryCheckBox.Location = new System.Drawing.Point(40, 256);
			this.updateApplicationLibraryCheckBox.Name = "updateApplicationLibraryCheckBox";
			this.updateApplicationLibraryCheckBox.Size = new System.Drawing.Size(496, 24);
			this.updateApplicationLibraryCheckBox.TabIndex = 4;
			this.updateApplicationLibraryCheckBox.Text = "Update the EasyEXPERT Application Library";
			this.updateApplicationLibraryCheckBox.Visible = false;
			// 
			// updateApplicationLibraryLabel
			// 
			this.updateApplicationLibraryLabel.Location = new System.Drawing.Point(40, 224);
			this.updateApplicationLibraryLabel.Name = "updateApplicationLibraryLabel";
			this.updateApplicationLibraryLabel.Size = new System.Drawing.Size(496, 32);
			this.updateApplicationLibraryLabel.TabIndex = 5;
			this.updateApplicationLibraryLabel.Text = "If you want to update the EasyEXPERT Application Library, check the checkbox below" +
				" and click [Next].";
			this.updateApplicationLibraryLabel.Visible = false;
			// 
			// progressReportControl
			// 
			this.progressReportControl.Font = new System.Drawing.Font("Tahoma", 9F);
			this.progressReportControl.Location = new System.Drawing.Point(32, 80);
			this.progressReportControl.Name = "progressReportControl";
			this.progressReportControl.Size = new System.Drawing.Size(500, 128);
			this.progressReportControl.TabIndex = 6;
			// 
			// DatabaseDeletionStep
			// 
			this.Controls.Add(this.progressReportControl);
			this.Controls.Add(this.updateApplicationLibraryLabel);
			this.Controls.Add(this.updateApplicationLibraryCheckBox);
			this.Name = "DatabaseDeletionStep";
			this.Subtitle = "The old database contents are deleted if you want.";
			this.Title = "Deleting Old Database Contents";
			this.Controls.SetChildIndex(this.updateApplicationLibraryCheckBox, 0);
			this.Controls.SetChildIndex(this.updateApplicationLibraryLabel, 0);
			this.Controls.SetChildIndex(this.progressReportControl, 0);
			this.ResumeLayout(false);

		}
		#endregion //WindowsFormsDesignerGenerated

		/// <summary>
		/// These are the empty handlers registered in the constructor, and they only keep the
		/// events non-null.
		/// </summary>
		private void AsNeedDeleteDatabaseFallback(object sender, EventArgs e) {
		}

		private void AsDatabaseDeletionAbortedFallback(object sender, EventArgs e) {
		}

		private void AsDatabaseDeletionRetriedFallback(object sender, EventArgs e) {
		}

		private void AsApplicationLibraryUpdateChoosenFallback(object sender, ChoiceEventArgs e) {
		}
	}
}
