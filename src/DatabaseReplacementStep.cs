using System;
using System.Windows.Forms;


namespace Agilent.B1500.StaDaemon
{
	/// <summary>
	/// Summary description for DatabaseReplacementStep.
	/// </summary>
	public partial class DatabaseReplacementStep : InteriorStepBase
	{
		public event EventHandler NeedPerformReplacement;
		public event ChoiceEventHandler OldDatabaseDeletionChoosen;

		public DatabaseReplacementStep()
		{
			InitializeComponent();

			this.NeedPerformReplacement += new EventHandler(Fallback);
			this.OldDatabaseDeletionChoosen += new ChoiceEventHandler(Fallback);
		}

		/// <summary>
		/// Disables all wizard buttons while the replacement runs;
		/// ConfirmNeedOldDatabaseDeletionCore enables them again.
		/// </summary>
		protected override void OnActivate()
		{
			SetWizardState(false, false, false, false);

			// Fire NeedPerformReplacement event here.
			// Don't call any methods here. The construction of wizard panel has not completed yet.
			// Call any methods in the class in event handlers instead of here.
			this.NeedPerformReplacement(this, EventArgs.Empty);
		}

		protected override void OnNext()
		{
			// The checkbox is checked by default, so [Next] without changes chooses deletion.
			this.OldDatabaseDeletionChoosen(this, new ChoiceEventArgs(this.deleteOldDatabaseCheckBox.Checked));
		}

		/// <summary>
		/// Called from worker threads; BeginInvoke marshals the label update onto the UI thread
		/// without blocking the caller.
		/// </summary>
		public void DescribeStatus(string status)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new DatabaseReplacementStep.SetStatusDescriptionDelegate(SetStatusDescription), new Object[] { status });
			}
			else
			{
				SetStatusDescription(status);
			}
		}

		public void ConfirmNeedOldDatabaseDeletion()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(ConfirmNeedOldDatabaseDeletionCore));
			}
			else
			{
				ConfirmNeedOldDatabaseDeletionCore();
			}
		}


		private void SetStatusDescription(string status)
		{
			statusLabel.Text = status;

		}

		private void ConfirmNeedOldDatabaseDeletionCore()
		{
			deleteOldDatabaseLabel.Visible = true;
			deleteOldDatabaseCheckBox.Visible = true;
			SetWizardState(false, true, true, false);
		}

		// this event handler is dummy
		private static void Fallback(object sender, EventArgs e)
		{
		}

		private static void Fallback(object sender, ChoiceEventArgs e)
		{
		}
		private delegate void SetStatusDescriptionDelegate(string status);
	}
}
