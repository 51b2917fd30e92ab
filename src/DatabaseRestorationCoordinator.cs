/*
 * Runs a whole restore onto the drive of the current database. It sets up four discoverers for
 * that drive that share one set of handlers. Each Discovered event builds a
 * DatabaseReplacementCoordinator for the found path and shows its UI. Errors are logged when a log
 * writer is set and then shown, while warnings are only logged. When the UI closes, each
 * discoverer cleans up knowing whether DatabaseReplaced was raised.
 */
using System;
using System.IO;
using Agilent.B1500.Nls;


namespace Agilent.B1500.StaDaemon
{
	/// <summary>
	/// Summary description for DatabaseRestorationCoordinator.
	/// </summary>
	public class DatabaseRestorationCoordinator
	{
		private string currentDatabasePath;
		private string currentDatabaseDrive;

		private bool succeeded;

		private IDatabaseRestorationCoordinatorUI gui;

		private XdbArchiveExpansionCoordinator xdbCoord;
		private ZipArchiveExpansionCoordinator zipCoord;
		private BkfArchiveExpansionCoordinator bkfCoord;
		private BackupDirectoryDiscoveryCoordinator dirCoord;

		private DatabaseReplacementCoordinator replacementCoord;

		LogWriter logWriter;

		public DatabaseRestorationCoordinator(string currentDatabasePath, IDatabaseRestorationCoordinatorUI gui)
		{
			if ((currentDatabasePath == null) || (gui == null))
			{
				throw new ArgumentNullException();
			}
			if (currentDatabasePath.Length == 0)
			{
				throw new ArgumentException();
			}

			// Relative paths are resolved against the process's current directory; for example
			// "db" with current directory "C:\work" becomes "C:\work\db", and the drive root is
			// "C:\".
			this.currentDatabasePath = Path.IsPathRooted(currentDatabasePath)? currentDatabasePath : Path.GetFullPath(currentDatabasePath);
			this.currentDatabaseDrive = Path.GetPathRoot(this.currentDatabasePath);
			this.succeeded = false;

			this.gui = gui;
			this.gui.Closed += new EventHandler(gui_Closed);

			xdbCoord = new XdbArchiveExpansionCoordinator(this.currentDatabaseDrive, this.gui.XdbExpansionUI);
			RegisterEventHandler(xdbCoord);

			zipCoord = new ZipArchiveExpansionCoordinator(this.currentDatabaseDrive, this.gui.ZipExpansionUI);
			RegisterEventHandler(zipCoord);

			bkfCoord = new BkfArchiveExpansionCoordinator(this.currentDatabaseDrive, this.gui.BkfExpansionUI);
			RegisterEventHandler(bkfCoord);

			dirCoord = new BackupDirectoryDiscoveryCoordinator(this.currentDatabaseDrive, true, this.gui.DirectoryDiscoveryUI);
			RegisterEventHandler(dirCoord);
		}

		/// <summary>
		/// A null writer is ignored and keeps any earlier one.
		/// </summary>
		public void SetLogWriter(StreamWriter logWriter)
		{
			if (logWriter != null)
			{
				this.logWriter = new LogWriter(logWriter);
			}
		}

		private void RegisterEventHandler(IDatabaseDiscoverer coord)
		{
			coord.NeedSelectBackupType += new EventHandler(discoveryCoord_NeedSelectBackupType);
			coord.Discovered += new PathEventHandler(discoveryCood_Discovered);
			coord.ErrorOccured += new ExceptionEventHandler(discoveryCood_ErrorOccured);
			coord.FatalErrorOccured += new ExceptionEventHandler(discoveryCood_FatalErrorOccured);
		}

		private void discoveryCoord_NeedSelectBackupType(object sender, System.EventArgs e)
		{
			gui.ShowTypeSelectionUI();
		}

		/// <summary>
		/// The sender must be an IDatabaseDiscoverer. Each discovery replaces the previous
		/// coordinator, and a file count of zero or less makes its constructor throw.
		/// </summary>
		private void discoveryCood_Discovered(object sender, PathEventArgs e)
		{
			replacementCoord = new DatabaseReplacementCoordinator(e.Path, this.currentDatabasePath, ((IDatabaseDiscoverer)sender).GetNumberOfFiles(), gui.DatabaseReplacementCoordinatorUI);
			replacementCoord.DatabaseReplaced += new System.EventHandler(replacementCoord_DatabaseReplaced);
			replacementCoord.Warning += new ExceptionEventHandler(replacementCoord_Warning);
			replacementCoord.ErrorOccured += new ExceptionEventHandler(replacementCoord_ErrorOccured);
			replacementCoord.FatalErrorOccured += new ExceptionEventHandler(replacementCoord_FatalErrorOccured);
			gui.ShowDatabaseReplacementUI();
		}

		private void discoveryCood_ErrorOccured(object sender, ExceptionEventArgs args)
		{
			WriteException(args.Exception);
			gui.ShowError(args.Exception);
		}

		private void discoveryCood_FatalErrorOccured(object sender, ExceptionEventArgs args)
		{
			WriteException(args.Exception);
			gui.ShowFatalError(args.Exception);
		}

		/// <summary>
		/// Also reached when the old copy was kept or the library update failed, since the
		/// replacement coordinator raises DatabaseReplaced in those cases too.
		/// </summary>
		private void replacementCoord_DatabaseReplaced(object sender, System.EventArgs e)
		{
			this.succeeded = true;
			gui.Complete();
		}

		private void replacementCoord_Warning(object sender, ExceptionEventArgs args)
		{
			WriteException(args.Exception);
		}

		private void replacementCoord_ErrorOccured(object sender, ExceptionEventArgs args)
		{
			WriteException(args.Exception);
			gui.ShowError(args.Exception);
		}

		private void replacementCoord_FatalErrorOccured(object sender, ExceptionEventArgs args)
		{
			WriteException(args.Exception);
			gui.ShowFatalError(args.Exception);
		}


		/// <summary>
		/// Does nothing until SetLogWriter has been given a non-null writer.
		/// </summary>
		private void WriteException(Exception e)
		{
			if (logWriter != null)
			{
				logWriter.WriteException(e);
			}
		}


		/// <summary>
		/// Lets the discoverers clean up; they are told whether the restore succeeded.
		/// </summary>
		private void gui_Closed(object sender, EventArgs e)
		{
			// If the UI closes before DatabaseReplaced, each discoverer is told false.
			xdbCoord.Cleanup(this.succeeded);
			dirCoord.Cleanup(this.succeeded);
			zipCoord.Cleanup(this.succeeded);
			bkfCoord.Cleanup(this.succeeded);
		}
	}
}
