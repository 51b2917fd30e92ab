/*
 * Runs a database restoration as a wizard. It opens on a welcome step that leads to backup-type
 * selection. When a type is chosen, it branches to the Xdb archive expansion steps or to the
 * backup directory discovery steps, then raises TypeSelected so outside code can carry on. Later
 * stages are driven from outside through the exposed step collections and through
 * ShowDatabaseReplacementUI, Complete and ShowFatalError. Error dialogs are marshalled onto the
 * thread that owns the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.B1500.StaDaemon
{
	public class DatabaseRestorationCoordinatorUI : Wizard,
		IDatabaseRestorationCoordinatorUI
	{
		/// <summary>
		/// Lets Invoke run ShowErrorDialogCore on the thread that owns this form.
		/// </summary>
		private delegate void ShowErrorDialogDelegate(Exception e);
		private BackupTypeSelectionEventHandler m_TypeSelected;
		private System.ComponentModel.IContainer components;

		private BackupTypeSelectionStep typeSelectionStep;

		private XdbArchiveExpansionStepCollection xdbExpansionUI;
		private ManualArchiveExpansionStepCollection zipExpansionUI;
		private ManualArchiveExpansionStepCollection bkfExpansionUI;
		private BackupDirectoryDiscoveryStepCollection dirDiscoveryUI;
		private DatabaseReplacementStepCollection replacementUI;

		public event BackupTypeSelectionEventHandler TypeSelected
		{
			add {m_TypeSelected += value;}
			remove {m_TypeSelected -= value;}
		}

		#region Constructor

		public DatabaseRestorationCoordinatorUI()
		{
			InitializeComponent();

			this.typeSelectionStep = new BackupTypeSelectionStep();
			// Subscribed before any step is shown, so the chosen type is always routed by this
			// form before outside handlers hear of it.
			this.typeSelectionStep.TypeSelected += new BackupTypeSelectionEventHandler(typeSelectionStep_TypeSelected);

			this.xdbExpansionUI = new XdbArchiveExpansionStepCollection(this);
			this.zipExpansionUI = new ManualArchiveExpansionStepCollection(this);
			this.bkfExpansionUI = new ManualArchiveExpansionStepCollection(this);
			this.dirDiscoveryUI = new BackupDirectoryDiscoveryStepCollection(this);
			this.replacementUI = new DatabaseReplacementStepCollection();

			// A no-op handler keeps m_TypeSelected non-null, so the unguarded call in
			// typeSelectionStep_TypeSelected works when no outside handler is attached.
			this.TypeSelected += new BackupTypeSelectionEventHandler(Fallback);

			RestorationWelcomeStep firstStep = new RestorationWelcomeStep();
			// The welcome step's forward link points to type selection, and SetStep makes the
			// welcome step the first page shown.
			firstStep.NextStep = typeSelectionStep;

			SetStep(firstStep);
		}

		#endregion

		#region IDatabaseRestorationCoordinatorUI Members

		public IXdbArchiveExpansionCoordinatorUI XdbExpansionUI
		{
			get	{	return this.xdbExpansionUI;	}
		}

		public IManualArchiveExpansionCoordinatorUI ZipExpansionUI
		{
			get	{	return this.zipExpansionUI;	}
		}

		public IManualArchiveExpansionCoordinatorUI BkfExpansionUI
		{
			get	{	return this.bkfExpansionUI;	}
		}

		public IBackupDirectoryDiscoveryCoordinatorUI DirectoryDiscoveryUI
		{
			get	{	return this.dirDiscoveryUI;	}
		}

		public IDatabaseReplacementCoordinatorUI DatabaseReplacementCoordinatorUI
		{
			get	{	return this.replacementUI;	}
		}

		public void ShowTypeSelectionUI()
		{
			base.SetStep(this.typeSelectionStep);
		}

		public void ShowDatabaseReplacementUI()
		{
			base.SetStep(this.replacementUI.FirstStep);
		}

		public void Complete()
		{
			WizardStep step = new RestorationCompletionStep();

			// When LastStep is null, the completion step is still shown but is not linked after
			// the replacement steps.
			if(this.replacementUI.LastStep != null)
			{
				this.replacementUI.LastStep.NextStep = step;
			}

			base.SetStep(step);
		}

		public void ShowError(Exception e)
		{
			ShowErrorDialog(e);
		}

		public void ShowFatalError(Exception e)
		{
			// The dialog is modal and shown first, so the fatal-error step is set only after the
			// user closes it.
			ShowErrorDialog(e);
			SetStep(new RestorationFatalErrorStep(e));
		}

		private void ShowErrorDialog(Exception e)
		{
			// Invoke is synchronous, so a caller on another thread blocks until the dialog is
			// dismissed.
			if(this.InvokeRequired)
			{
				ShowErrorDialogDelegate caller
					= new ShowErrorDialogDelegate(this.ShowErrorDialogCore);
				this.Invoke(caller, new object[]{e});
				return;
			}

			ShowErrorDialogCore(e);
		}

		private void ShowErrorDialogCore(Exception e)
		{
			ErrorReportDialog errorReportDialog
				= new ErrorReportDialog(e);

			// Passing this form as owner keeps the dialog modal over the wizard.
			errorReportDialog.ShowDialog(this);
		}

		#endregion

		#region Dispose

		protected override void Dispose( bool disposing )
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Event Handler

		private void typeSelectionStep_TypeSelected(object sender, BackupTypeSelectionEventArgs e)
		{
			BackupType type = e.Type;
		
			// NextStep is rewritten on every selection, so it points at the branch chosen last;
			// any type other than Xdb goes to directory discovery.
			if(type == BackupType.Xdb)
			{
				this.typeSelectionStep.NextStep = this.xdbExpansionUI.FirstStep;
				base.SetStep(this.xdbExpansionUI.FirstStep);
			}
			else
			{
				this.typeSelectionStep.NextStep = this.dirDiscoveryUI.FirstStep;
				base.SetStep(this.dirDiscoveryUI.FirstStep);
			}
		
			// Outside handlers run after the wizard has already moved to the first step of the
			// chosen branch.
			m_TypeSelected(this, e);
		}

		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(581, 335);
			this.Name = "DatabaseRestorationCoordinatorUI";
			this.Text = "EasyEXPERT Database Restoration Wizard";
		}

		#endregion

		private static void Fallback(object sender, BackupTypeSelectionEventArgs e)
		{
			// noop
		}

		/// <summary>
		/// The interface's Closed event is forwarded to the form's own Closed event.
		/// </summary>
		event EventHandler IDatabaseRestorationCoordinatorUI.Closed
		{
			add {this.Closed += value;}
			remove {this.Closed -= value;}
		}
	}
}
