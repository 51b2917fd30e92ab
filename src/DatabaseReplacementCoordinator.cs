/*
 * Restores a backup over the live database in stages, each started by an event from the UI object
 * and run on a worker thread through a delegate's BeginInvoke. The replacement stage migrates the
 * backup, checks it, updates its function module list and swaps the directories, then asks the UI
 * about deleting the old copy. The deletion choice leads to DeleteDatabase, with abort and retry,
 * and then to the application library question. That answer leads to an optional update and
 * finally DatabaseReplaced. The later stages share movePath, set by the swap, and the aborted
 * flag.
 */
using System;
using System.IO;


namespace Agilent.B1500.StaDaemon
{
	/// <summary>
	/// Summary description for DatabaseReplacementCoordinator.
	/// </summary>
	public class DatabaseReplacementCoordinator
	{
		/// <summary>
		/// These delegates exist only so their BeginInvoke can run the matching private method off
		/// the calling thread.
		/// </summary>
		private delegate void DeleteDatabaseDelegate();
		private delegate void PerformApplicationLibraryUpdateDelegate();
		private delegate void ReplaceDatabaseDelegate();

		public event EventHandler DatabaseReplaced;
		public event ExceptionEventHandler Warning;
		public event ExceptionEventHandler ErrorOccured;
		public event ExceptionEventHandler FatalErrorOccured;

		/// <summary>
		/// Built at the start of ReplaceDatabase from the backup path and used only by
		/// VerifyDatabaseIsNotCorrupted.
		/// </summary>
		private DatabaseInspector backupInspector;

		private IDatabaseReplacementCoordinatorUI gui;

		private string currentPath;
		private string backupPath;
		/// <summary>
		/// Empty until SwapDatabases runs; after that it names where the old database was moved,
		/// and deletion, the warnings and the status texts all use it.
		/// </summary>
		private string movePath;

		private int numTotalFiles;

		/// <summary>
		/// Set only after a successful swap, so a repeated NeedPerformReplacement goes straight to
		/// the deletion question instead of replacing twice.
		/// </summary>
		private bool replacementCompleted;
		private bool deleteOldDatabase;
		private bool updateApplicationLibrary;

		/// <summary>
		/// Null until the first DeleteDatabase; each run or retry replaces it, so the abort handler
		/// always reaches the latest deleter.
		/// </summary>
		private DirectoryDelete deleter;

		/// <summary>
		/// Written by the abort, retry and choice handlers and read by DeleteDatabase on a worker
		/// thread, hence volatile.
		/// </summary>
		private volatile bool aborted;

		/// <summary>
		/// A null path or UI throws ArgumentNullException; an empty path or a file count of zero or
		/// less throws ArgumentException, before any handler is attached.
		/// </summary>
		public DatabaseReplacementCoordinator(string backupPath, string currentPath, int numTotalFiles, IDatabaseReplacementCoordinatorUI gui)
		{
			if ((backupPath == null) || (currentPath == null) || (gui == null))
			{
				throw new ArgumentNullException();
			}
			if ((backupPath.Length == 0) || (currentPath.Length == 0))
			{
				throw new ArgumentException();
			}
			if (numTotalFiles <= 0)
			{
				throw new ArgumentException();
			}

			this.gui = gui;

			this.gui.NeedPerformReplacement += new EventHandler(gui_NeedPerformReplacement);

			this.gui.OldDatabaseDeletionChoosen += new ChoiceEventHandler(gui_OldDatabaseDeletionChoosen);
			this.gui.NeedDeleteDatabase += new EventHandler(gui_NeedDeleteDatabase);
			this.gui.DatabaseDeletionAborted += new EventHandler(gui_DatabaseDeletionAborted);
			this.gui.DatabaseDeletionRetried += new EventHandler(gui_DatabaseDeletionRetried);

			this.gui.ApplicationLibraryUpdateChoosen += new ChoiceEventHandler(gui_ApplicationLibraryUpdateChoosen);
			this.gui.NeedUpdateApplicationLibrary += new EventHandler(gui_NeedUpdateApplicationLibrary);

			this.currentPath = currentPath;
			this.backupPath = backupPath;
			this.movePath = String.Empty;

			this.numTotalFiles = numTotalFiles;

			this.replacementCompleted = false;
			this.deleteOldDatabase = false;
			this.updateApplicationLibrary = false;

			this.deleter = null;

			this.aborted = false;

			// The empty Fallback handlers keep every event non-null, so the Fire methods and the
			// direct DatabaseReplaced calls work even with no subscriber.
			this.DatabaseReplaced += new EventHandler(Fallback);
			this.Warning += new ExceptionEventHandler(Fallback);
			this.ErrorOccured += new ExceptionEventHandler(Fallback);
			this.FatalErrorOccured += new ExceptionEventHandler(Fallback);
		}

		private void gui_NeedPerformReplacement(object sender, EventArgs e)
		{
			if (!replacementCompleted)
			{
				ReplaceDatabaseDelegate rdd = new ReplaceDatabaseDelegate(ReplaceDatabase);
				rdd.BeginInvoke(null, null);
			}
			else
			{
				gui.ConfirmNeedOldDatabaseDeletion();
			}
		}

		/// <summary>
		/// Steps run in this order so the live database is touched only in SwapDatabases, after the
		/// backup has been migrated and checked; any exception becomes a fatal error and leaves
		/// replacementCompleted false.
		/// </summary>
		private void ReplaceDatabase()
		{
			try
			{
				backupInspector = new DatabaseInspector(backupPath);
				PerformMigration();
				VerifyDatabaseIsNotCorrupted();
				UpdateFunctionModules();
				SwapDatabases();
				replacementCompleted = true;

				gui.ConfirmNeedOldDatabaseDeletion();
			}
			catch (Exception ex)
			{
				FireFatalErrorOccured(ex);
			}
		}

		/// <summary>
		/// Only NlsException, ApplicationException and SystemException are wrapped as
		/// CorruptDatabaseException; any other type reaches ReplaceDatabase unchanged.
		/// </summary>
		private void PerformMigration()
		{
			gui.DescribeStatus("Performing migration...");

			try
			{
				StaSetupProcedure migrator = new MigrationProcedure(backupPath, true);
				migrator.Thread();
			}
			catch (Agilent.B1500.Nls.NlsException ex)
			{
				throw new CorruptDatabaseException(backupPath, ex);
			}
			catch (System.ApplicationException ex)
			{
				throw new CorruptDatabaseException(backupPath, ex.ToString());
			}
			catch (System.SystemException ex)
			{
				throw new CorruptDatabaseException(backupPath, ex);
			}
		}

		private void VerifyDatabaseIsNotCorrupted()
		{
			gui.DescribeStatus("Inspecting database health...");

			backupInspector.VerifyLibraryIsLoadable();
			backupInspector.VerifyDatabaseIsCompatible();
		}

		/// <summary>
		/// Unlike the migration, only ApplicationException is wrapped here; other failures pass
		/// through as they are.
		/// </summary>
		private void UpdateFunctionModules()
		{
			gui.DescribeStatus("Updating Function Module list...");

			try
			{
				StaSetupProcedure updater = new FunctionModuleListUpdateProcedure(backupPath);
				updater.Thread();
			}
			catch (System.ApplicationException ex)
			{
				throw new CorruptDatabaseException(backupPath, ex.ToString());
			}
		}


		/// <summary>
		/// Moves the current database aside and the backup into its place. If the second move
		/// fails, the old copy is moved back. Each failure is reported with the pair of paths whose
		/// move failed, for example currentPath to movePath when the first move fails.
		/// </summary>
		private void SwapDatabases()
		{
			movePath = GetTempName(currentPath);
			gui.DescribeStatus("Replacing database...");

			// Ensures a source directory exists for the first Move even when no database was
			// present yet.
			Directory.CreateDirectory(currentPath);

			try
			{
				Directory.Move(currentPath, movePath);
				try
				{
					Directory.Move(backupPath, currentPath);
					gui.DescribeStatus("Replacement completed. Old database is moved to " + movePath);
				}
				catch (SystemException ex)
				{
					try
					{
						Directory.Move(movePath, currentPath);
						// Thrown inside the inner try, but it is not a SystemException, so the catch
						// below turns only a failed move back into a second DatabaseReplacementException.
						throw new DatabaseReplacementException(this.backupPath, this.currentPath, ex);
					}
					catch (SystemException ex2)
					{
						throw new DatabaseReplacementException(this.movePath, this.currentPath, ex2);
					}
				}
			}
			catch (SystemException ex)
			{
				throw new DatabaseReplacementException(this.currentPath, this.movePath, ex);
			}
		}

		/// <summary>
		/// Uses a fresh temp file's base name as a unique suffix and deletes the file. For example
		/// "D:\db" with a temp file "tmpA1.tmp" gives "D:\db.tmpA1". If the temp file cannot be
		/// made, the result is "D:\db.BAK".
		/// </summary>
		private static string GetTempName(string baseName)
		{
			string extName = "BAK";
			try
			{
				string tempPath = Path.GetTempFileName();
				File.Delete(tempPath);
				extName = Path.GetFileNameWithoutExtension(tempPath);
			}
			catch (IOException) {}

			return baseName + "." + extName;
		}


		/// <summary>
		/// Declining deletion warns at once that the old copy stays at movePath; aborted is cleared
		/// so a later deletion run starts without an abort.
		/// </summary>
		private void gui_OldDatabaseDeletionChoosen(object sender, ChoiceEventArgs e)
		{
			if (!e.Choosen)
			{
				FireWarning(new DirectoryDeletionAbortedException(movePath));
			}
			deleteOldDatabase = e.Choosen;
			aborted = false;
		}

		/// <summary>
		/// Deletes only if the user chose to and has not aborted. Otherwise it shows where the old
		/// copy is left and enables abort/retry only after an abort, so retry is offered. It then
		/// moves on with databaseDeleted false.
		/// </summary>
		private void gui_NeedDeleteDatabase(object sender, EventArgs e)
		{
			if (deleteOldDatabase && !aborted)
			{
				DeleteDatabaseDelegate ddd = new DeleteDatabaseDelegate(DeleteDatabase);
				ddd.BeginInvoke(null, null);
			}
			else
			{
				gui.ProgressListener.SetTitle("Old database deletion aborted. Old database is left in " + movePath);
				gui.ProgressListener.DescribeStatus(String.Empty);
				gui.ProgressListener.EnableAbortRetry(aborted);
				gui.ProgressListener.SetAborted(aborted);

				gui.ConfirmNeedApplicationLibraryUpdate(false);
			}
		}

		/// <summary>
		/// Each run builds a new DirectoryDelete. Success asks the library question with true. An
		/// incomplete run or any exception leaves a deletion marker file in the old folder. An
		/// incomplete run then raises a warning and asks the question with false, while an
		/// exception is reported as fatal.
		/// </summary>
		private void DeleteDatabase()
		{
			deleter = new DirectoryDelete(new String[] {movePath});
			deleter.Reported +=new EventHandler(deleter_Reported);
			// An abort pressed before this deleter was assigned reached no deleter or the old one.
			if (aborted)
				deleter.Abort();

			gui.ProgressListener.SetTitle("Deleting old database contents...");
			gui.ProgressListener.EnableProgress(false);
			gui.ProgressListener.EnableAbortRetry(true);

			try
			{
				deleter.Run();
				if (deleter.IsSucceeded)
				{
					gui.ProgressListener.SetTitle("Old database contents deleted.");
					gui.ProgressListener.DescribeStatus(String.Empty);
					gui.ProgressListener.EnableAbortRetry(false);

					gui.ConfirmNeedApplicationLibraryUpdate(true);
				}
				else
				{
					CreateDeletionFile(movePath);

					gui.ProgressListener.SetTitle("Old database deletion aborted. Old database is left in " + movePath);
					gui.ProgressListener.DescribeStatus(String.Empty);
					gui.ProgressListener.EnableAbortRetry(true);

					FireWarning(new DirectoryDeletionAbortedException(movePath));

					gui.ConfirmNeedApplicationLibraryUpdate(false);
				}
			}
			catch (Agilent.B1500.Nls.NlsException ex)
			{
				CreateDeletionFile(movePath);

				FireFatalErrorOccured(new DirectoryDeletionException(movePath, ex));
			}
			catch (System.SystemException ex)
			{
				CreateDeletionFile(movePath);

				FireFatalErrorOccured(new DirectoryDeletionException(movePath, ex));
			}
			catch (System.Exception ex)
			{
				CreateDeletionFile(movePath);

				FireFatalErrorOccured(ex);
			}
		}

		private void deleter_Reported(object sender, EventArgs e)
		{
			// Shows only the file name of the item the deleter is working on.
			gui.ProgressListener.DescribeStatus(Path.GetFileName(deleter.GetFile()));
		}

		/// <summary>
		/// The flag is set first so a DeleteDatabase that has not yet assigned its deleter still
		/// sees the abort.
		/// </summary>
		private void gui_DatabaseDeletionAborted(object sender, EventArgs e)
		{
			aborted = true;
			if (deleter != null)
				deleter.Abort();
		}

		/// <summary>
		/// Starts a new deletion run regardless of the earlier deletion choice.
		/// </summary>
		private void gui_DatabaseDeletionRetried(object sender, EventArgs e)
		{
			aborted = false;

			DeleteDatabaseDelegate ddd = new DeleteDatabaseDelegate(DeleteDatabase);
			ddd.BeginInvoke(null, null);
		}

		/// <summary>
		/// Creates an empty file named DatabaseEntryInspector.DeletionFile inside the given folder;
		/// any failure, such as the folder no longer existing, is swallowed.
		/// </summary>
		private static void CreateDeletionFile(string path)
		{
			try
			{
				StreamWriter deleted = File.CreateText(Path.Combine(path, DatabaseEntryInspector.DeletionFile));
				deleted.Close();
			}
			catch (Exception)
			{
			}
		}


		private void gui_ApplicationLibraryUpdateChoosen(object sender, ChoiceEventArgs e)
		{
			updateApplicationLibrary = e.Choosen;
		}

		/// <summary>
		/// Without an update, DatabaseReplaced is raised at once on the calling thread; otherwise
		/// it is raised later from the worker.
		/// </summary>
		private void gui_NeedUpdateApplicationLibrary(object sender, EventArgs e)
		{
			if (updateApplicationLibrary)
			{
				PerformApplicationLibraryUpdateDelegate paud = new PerformApplicationLibraryUpdateDelegate(PerformApplicationLibraryUpdate);
				paud.BeginInvoke(null, null);
			}
			else
			{
				DatabaseReplaced(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// DatabaseReplaced is raised whether the update succeeds or fails; a failure is first
		/// reported as a non-fatal ErrorOccured.
		/// </summary>
		private void PerformApplicationLibraryUpdate()
		{
			try
			{
				StaSetupProcedure appUpdater = new ApplicationTestSetupProcedure(currentPath);
				appUpdater.Thread();

				DatabaseReplaced(this, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				FireErrorOccured(new ApplicationLibraryUpdateException(ex.ToString()));

				DatabaseReplaced(this, EventArgs.Empty);
			}
		}


		/// <summary>
		/// These helpers wrap an exception in ExceptionEventArgs with this coordinator as sender;
		/// the constructor's empty handlers keep the events non-null.
		/// </summary>
		private void FireWarning(Exception e)
		{
			Warning(this,  new ExceptionEventArgs(e));
		}

		private void FireErrorOccured(Exception e)
		{
			ErrorOccured(this, new ExceptionEventArgs(e));
		}

		private void FireFatalErrorOccured(Exception e)
		{
			FatalErrorOccured(this, new ExceptionEventArgs(e));
		}

		// this event handler is dummy
		private static void Fallback(object sender, EventArgs e)
		{
		}

		private static void Fallback(object sender, PathEventArgs e)
		{
		}

		private static void Fallback(object sender, ExceptionEventArgs e)
		{
		}
	}
}
