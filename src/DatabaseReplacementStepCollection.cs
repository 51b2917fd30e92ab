/*
 * Joins three wizard steps into the UI that DatabaseReplacementCoordinator drives: replacement,
 * then deletion, then library update, chained through NextStep. Each step event is raised again as
 * this object's own event with this object as sender. Calls from the coordinator are forwarded to
 * the step that owns that part of the screen.
 */
using System.Windows.Forms;


namespace Agilent.B1500.StaDaemon
{
	/// <summary>
	/// Summary description for DatabaseReplacementStepCollection.
	/// </summary>
	public class DatabaseReplacementStepCollection : IDatabaseReplacementCoordinatorUI
	{
		public event System.EventHandler NeedPerformReplacement;
		public event ChoiceEventHandler OldDatabaseDeletionChoosen;
		public event System.EventHandler NeedDeleteDatabase;
		public event System.EventHandler DatabaseDeletionAborted;
		public event System.EventHandler DatabaseDeletionRetried;
		public event ChoiceEventHandler ApplicationLibraryUpdateChoosen;
		public event System.EventHandler NeedUpdateApplicationLibrary;

		private DatabaseReplacementStep replacementStep;
		private DatabaseDeletionStep deletionStep;
		private ApplicationLibraryUpdateStep appSetupStep;

		/// <summary>
		/// Starts as the deletion step and becomes null once the user chooses the library update.
		/// </summary>
		private WizardStep lastStep;

		public DatabaseReplacementStepCollection()
		{
			replacementStep = new DatabaseReplacementStep();
			deletionStep = new DatabaseDeletionStep();
			appSetupStep = new ApplicationLibraryUpdateStep();

			replacementStep.NextStep = deletionStep;
			deletionStep.NextStep = appSetupStep;

			replacementStep.NeedPerformReplacement += new System.EventHandler(replacementStep_NeedPerformReplacement);

			replacementStep.OldDatabaseDeletionChoosen += new ChoiceEventHandler(replacementStep_OldDatabaseDeletionChoosen);
			deletionStep.NeedDeleteDatabase += new System.EventHandler(deletionStep_NeedDeleteDatabase);
			deletionStep.DatabaseDeletionAborted += new System.EventHandler(deletionStep_DatabaseDeletionAborted);
			deletionStep.DatabaseDeletionRetried += new System.EventHandler(deletionStep_DatabaseDeletionRetried);

			deletionStep.ApplicationLibraryUpdateChoosen += new ChoiceEventHandler(deletionStep_ApplicationLibraryUpdateChoosen);
			appSetupStep.NeedUpdateApplicationLibrary += new System.EventHandler(appSetupStep_NeedUpdateApplicationLibrary);

			// Empty handlers keep each event non-null, so re-raising a step event needs no null
			// check.
			this.NeedPerformReplacement += new System.EventHandler(Fallback);
			this.OldDatabaseDeletionChoosen += new ChoiceEventHandler(Fallback);
			this.NeedDeleteDatabase += new System.EventHandler(Fallback);
			this.DatabaseDeletionAborted += new System.EventHandler(Fallback);
			this.DatabaseDeletionRetried += new System.EventHandler(Fallback);
			this.ApplicationLibraryUpdateChoosen += new ChoiceEventHandler(Fallback);
			this.NeedUpdateApplicationLibrary += new System.EventHandler(Fallback);

			this.lastStep = deletionStep;
		}

		public void ConfirmNeedOldDatabaseDeletion()
		{
			replacementStep.ConfirmNeedOldDatabaseDeletion();
		}

		public void ConfirmNeedApplicationLibraryUpdate(bool databaseDeleted)
		{
			deletionStep.ConfirmNeedApplicationLibraryUpdate(databaseDeleted);
		}

		public WizardStep FirstStep
		{
			get { return replacementStep; }
		}

		public WizardStep LastStep
		{
			get { return lastStep; }
		}

		/// <summary>
		/// The coordinator reports deletion progress, titles and abort/retry state through the
		/// deletion step's listener.
		/// </summary>
		public IProgressListener ProgressListener
		{
			get { return deletionStep.ProgressListener; }
		}

		public void DescribeStatus(string status)
		{
			replacementStep.DescribeStatus(status);
		}

		private void replacementStep_NeedPerformReplacement(object sender, System.EventArgs e)
		{
			this.NeedPerformReplacement(this, e);
		}

		private void replacementStep_OldDatabaseDeletionChoosen(object sender, ChoiceEventArgs e)
		{
			this.OldDatabaseDeletionChoosen(this, e);
		}

		private void deletionStep_NeedDeleteDatabase(object sender, System.EventArgs e)
		{
			this.NeedDeleteDatabase(this, System.EventArgs.Empty);
		}

		private void deletionStep_DatabaseDeletionAborted(object sender, System.EventArgs e)
		{
			this.DatabaseDeletionAborted(this, System.EventArgs.Empty);
		}

		private void deletionStep_DatabaseDeletionRetried(object sender, System.EventArgs e)
		{
			this.DatabaseDeletionRetried(this, System.EventArgs.Empty);
		}

		/// <summary>
		/// NextStep is set to the update step on every choice. Only a true choice changes lastStep,
		/// clearing it to null; a false choice leaves it as it was.
		/// </summary>
		private void deletionStep_ApplicationLibraryUpdateChoosen(object sender, ChoiceEventArgs e)
		{
			deletionStep.NextStep = appSetupStep;
			if (e.Choosen)
			{
				lastStep = null;
			}

			this.ApplicationLibraryUpdateChoosen(this, e);
		}

		private void appSetupStep_NeedUpdateApplicationLibrary(object sender, System.EventArgs e)
		{
			this.NeedUpdateApplicationLibrary(this, System.EventArgs.Empty);
		}
		// this event handler is dummy
		private static void Fallback(object sender, System.EventArgs e)
		{
		}

		private static void Fallback(object sender, ChoiceEventArgs e)
		{
		}
	}
}
