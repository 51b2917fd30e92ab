/*
 * Connects a stored depot location to a setup dialog. The constructor copies the stored path into
 * the dialog and subscribes to its events. On commit, if the stored location has lib and log
 * subfolders and the dialog's path differs, a DirectoryMoveCoordinator moves those two folders to
 * the new path. The new path is stored, and Modified raised, only when the move reports success. A
 * stored location without those subfolders raises Failed with DepotNotFoundException instead.
 * CreateArgument builds a command-line argument from the path, first replacing a missing directory
 * with a default.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace Agilent.B1500.StaDaemon
{
	/// <summary>
	/// Coordinates changing the location of the EasyEXPERT database.
	/// </summary>
	public class DepotLocationSetupCoordinator
	{
		/// <summary>
		/// Both events get no-op handlers in the constructor, so they can be raised without null
		/// checks.
		/// </summary>
		private EventHandler m_Modified;
		private ExceptionEventHandler m_Failed;
		private IDepotLocation depotLocation;
		private IDepotLocationSetupUI gui;
		private DirectoryMoveCoordinator moveCoord;

		private const string libraryDirectoryName = "lib";
		private const string logDirectoryName = "log";
		/// <summary>
		/// Forms arguments such as "/dirpath:C:\Data".
		/// </summary>
		private const string argumentPrefix = "/dirpath:";
		
		public event EventHandler Modified
		{
			add {m_Modified += value;}
			remove {m_Modified -= value;}
		}

		public event ExceptionEventHandler Failed
		{
			add {m_Failed += value;}
			remove {m_Failed -= value;}
		}

		#region Contructor & Destructor

		public DepotLocationSetupCoordinator(IDepotLocation depotLocation, IDepotLocationSetupUI gui)
		{
			AssertNotNull(depotLocation);
			AssertNotNull(gui);
			
			this.depotLocation = depotLocation;
			this.m_Modified += new EventHandler(Fallback);
			this.m_Failed += new ExceptionEventHandler(Fallback);

			this.gui = gui;
			this.gui.Path = depotLocation.Path;
			this.gui.Loaded += new EventHandler(Gui_Loaded);
			this.gui.Committed += new EventHandler(Gui_Committed);
			this.gui.Canceled += new EventHandler(Gui_Canceled);
			this.moveCoord = null;
		}



		#endregion

		#region Properties
		public bool Enabled
		{
			// True only when both lib and log exist under the stored path.
			get	{return IsDepotPathValid(depotLocation.Path);}
		}

		#endregion

		#region Public Method
		public string CreateArgument()
		{
			// May replace the stored path and raise Modified as a side effect.
			return argumentPrefix + GetVerifiedDepotPath();
		}

		#endregion

		#region Private Method
		private bool IsDepotPathValid(string path)
		{
			// Paths are joined with the separator; for example, "C:\Data" is checked as
			// "C:\Data\lib" and "C:\Data\log".
			return Directory.Exists(
				path
				+ Path.DirectorySeparatorChar + libraryDirectoryName)
				&& Directory.Exists(
				path
				+ Path.DirectorySeparatorChar + logDirectoryName);
		}

		private string GetVerifiedDepotPath()
		{
			if(!Directory.Exists(this.depotLocation.Path))
			{
				// Falls back to the parent of the application base directory. For example,
				// "C:\A\B\bin\" gives "C:\A\B\bin" and then "C:\A\B". Modified is raised because
				// the stored path was replaced.
				this.depotLocation.Path = Path.GetDirectoryName(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory));
				m_Modified(this, EventArgs.Empty);
			}

			return this.depotLocation.Path;
		}

		/// <summary>
		/// Lists the same two subfolders that IsDepotPathValid checks, as the sources to move.
		/// </summary>
		private string[] CreateDepotSubDirectoryList(string depotLocationPath)
		{
			return new string[]{
				depotLocationPath
				+ Path.DirectorySeparatorChar + DepotLocationSetupCoordinator.libraryDirectoryName,
				depotLocationPath
				+ Path.DirectorySeparatorChar + DepotLocationSetupCoordinator.logDirectoryName};
		}

		private void SetPath()
		{
			this.gui.Path = this.depotLocation.Path;
		}

		private void UpdatePath()
		{
			this.depotLocation.Path = this.gui.Path;
		}

		#endregion

		#region Event Handler

		private void Gui_Loaded(object sender, EventArgs args)
		{
			SetPath();
		}

		private void Gui_Committed(object sender, EventArgs args)
		{
			// If the path is valid but unchanged, nothing is moved and the dialog closes.
			if(IsDepotPathValid(depotLocation.Path))
			{
				// An exact, case-sensitive comparison, so paths that differ only in case count as
				// a change and start a move.
				if(depotLocation.Path != gui.Path)
				{
					moveCoord = new DirectoryMoveCoordinator(
						CreateDepotSubDirectoryList(depotLocation.Path), gui.Path);
					
					moveCoord.Succeeded += new EventHandler(moveCoord_Succeeded);
					moveCoord.Failed += new ExceptionEventHandler(moveCoord_Failed);
					
					// The stored path is not changed here; moveCoord_Succeeded updates it, so a
					// failed move leaves the old location stored.
					moveCoord.Start();
					gui.HideDialog();
				}
				else
				{
					gui.HideDialog();
				}
			}
			else
			{
				// The dialog is closed before Failed is raised.
				gui.HideDialog();
				this.m_Failed(this, new ExceptionEventArgs(new DepotNotFoundException()));
			}
		}

		private void Gui_Canceled(object sender, EventArgs args)
		{
			gui.HideDialog();
		}

		private void moveCoord_Succeeded(object sender, EventArgs e)
		{
			// Copies the dialog's path into the stored location only after the move succeeds.
			UpdatePath();
			m_Modified(this, EventArgs.Empty);
		}

		private void moveCoord_Failed(object sender, ExceptionEventArgs args)
		{
			// Closes the dialog, then forwards the move's exception arguments unchanged.
			gui.HideDialog();
			this.m_Failed(this, args);
		}


		#endregion

		#region Static Method
		private static void AssertNotNull(object obj)
		{

			// The exception carries no parameter name.
			if(obj == null) {throw new ArgumentNullException();}

		}
		#endregion

		#region Static Method For DefaultEventHandler

		private static void Fallback(object sender, EventArgs args)
		{
			// noop
		}

		private static void Fallback(object sender, ExceptionEventArgs args)
		{
			// noop
		}
		#endregion
	}
}
