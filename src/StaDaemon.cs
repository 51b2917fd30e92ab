using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace Agilent.B1500.StaDaemon
{
	/// <summary>
	/// Tray supervisor that owns the flex monitor, the STA service and shell threads and the tray
	/// form. A process holds at most one instance, enforced by a named system-wide mutex.
	/// </summary>
	public class StaDaemon
	{
		/// <summary>
		/// Named after this type's full name, so a second process gets the same mutex and fails the
		/// zero-timeout wait in either constructor.
		/// </summary>
		static readonly Mutex singleton = new Mutex
			(false, typeof (StaDaemon).FullName);
		/// <summary>
		/// Shared by name with the measurement application; ShutDown blocks on it before stopping
		/// child processes.
		/// </summary>
		static readonly Mutex staMutex = new Mutex
			(false, "Agilent EasyEXPERT");
		static readonly TimeSpan flexGrace = TimeSpan.FromSeconds (3);
		static readonly TimeSpan modelFixGrace = TimeSpan.FromSeconds (5);
		Preference userPreference;
		StaDaemonForm form;
		FlexProcess flex;
		PollModelProcess modelFix;
		StaServiceDomainThread service;
		StaShellDomainThread shell;
		Thread shutdown;
		IStaDaemonConfig staDaemonConfig;
		IDepotLocation depotLocation;
		StaServiceOptionCoordinator staServiceOption;
		StaShellOptionCoordinator staShellOption;

		#region Instance
		/// <summary>
		/// Desktop variant. The service and shell argument lists are built later from the
		/// configuration, after the model is known.
		/// </summary>
		public StaDaemon (IStaDaemonConfig staDaemonConfig)
		{
			if (staDaemonConfig == null)
				throw new ArgumentNullException ();

			// The zero timeout makes this a non-blocking probe. It throws at once when another
			// instance already owns the mutex.
			if (!singleton.WaitOne (TimeSpan.Zero, false))
				throw new MultipleStaDaemonException ();

			userPreference = new Preference ();

			form = new StaDaemonForm (Product.Desktop);
			form.Load += new EventHandler (StartDesktopOperation);
			form.Closing += new CancelEventHandler (StartShutdown);
			form.Closed += new EventHandler (WaitForShutdown);
			form.SessionEnding += new EventHandler (StartShutdown);
			form.StaOperationSelected += new EventHandler (SwitchToDesktopSta);
			form.BackupDatabaseSelected += new EventHandler (BackupDatabase);
			form.RestoreDatabaseSelected += new EventHandler (RestoreDatabase);
			IStaDaemonConfigSetupUI ui = form.GpibConfigurationForm;
			ui.Committed += new EventHandler (UpdateStaDaemonConfig);
			form.SetupForDesktop (userPreference.AutoStart);

			flex = new FlexProcess ();
			flex.Raided += new EventHandler (HandleRaidOnFlex);

			modelFix = null;
			service = new StaServiceDomainThread ();
			shell = new StaShellDomainThread ();

			shutdown = null;

			// Apply default values on DesktopDatabaseLocationForm.
			this.staDaemonConfig = staDaemonConfig;
			// An empty path is replaced by the default desktop database path before the option
			// coordinators read it.
			if (this.staDaemonConfig.Path == String.Empty)
				this.staDaemonConfig.Path = StaDirectories.DefaultDesktopDatabase;

			depotLocation = this.staDaemonConfig;
			staServiceOption = new StaServiceOptionCoordinator
				(this.staDaemonConfig,
				form.GpibConfigurationForm, form.GpibConfigurationForm,
				form.GpibConfigurationForm,
				form.DepotLocationForm);
			// Depot location edits are saved at once through the same handler the GPIB setup form
			// uses.
			staServiceOption.DepotLocationOption.Modified += new EventHandler (UpdateStaDaemonConfig);
			staServiceOption.DepotLocationOption.Failed += new ExceptionEventHandler (Notify);
			staShellOption = new StaShellOptionCoordinator ();
		}

		public StaDaemon (
			string [] flex, string [] service, string [] shell)
			: this (flex, service, shell, null)
		{
		}

		/// <summary>
		/// Built-in variant. When depotLocation is given, the service arguments are rebuilt from
		/// its path and the passed service list is ignored. The flex and shell lists then stay
		/// empty.
		/// </summary>
		public StaDaemon (
			string [] flex, string [] service, string [] shell,
			IDepotLocation depotLocation)
		{
			if (!singleton.WaitOne (TimeSpan.Zero, false))
				throw new MultipleStaDaemonException ();

			userPreference = new Preference ();

			form = new StaDaemonForm (Product.Builtin);
			// The handler is fixed here from the stored preference. Toggling auto-start later
			// affects only the next launch.
			form.Load += userPreference.AutoStart
				? new EventHandler (SwitchToSta)
				: new EventHandler (StartFlex);
			form.Closing += new CancelEventHandler (StartShutdown);
			form.Closed += new EventHandler (WaitForShutdown);
			form.SessionEnding += new EventHandler (StartShutdown);
			form.StaOperationSelected += new EventHandler (SwitchToSta);
			form.BackupDatabaseSelected += new EventHandler (BackupDatabase);
			form.RestoreDatabaseSelected += new EventHandler (RestoreDatabase);
			form.MenuAutoStartClicked += new EventHandler (UpdateAutoStart);
			form.SetupForBuiltIn (userPreference.AutoStart);

			string [] modifiedFlex = new string [0];
			string [] modifiedService = new string [0];
			string [] modifiedShell = new string [0];

			if (depotLocation == null)
			{
				modifiedFlex = flex;
				modifiedService = service;
				modifiedShell = shell;
				this.depotLocation = new DepotLocation
					(StaDirectories.DatabaseOnB1500);
			}
			else
			{
				this.depotLocation = depotLocation;
				if (this.depotLocation.Path == String.Empty)
					this.depotLocation.Path = StaDirectories.DatabaseOnB1500;

				// Relative working directory, executable, then database path, in that order.
				modifiedService = new string []
				{
					StaServiceDomainThread.Default.Directory,
					StaServiceDomainThread.Default.Executable,
					String.Format ("/dirpath:{0}", this.depotLocation.Path)
				};
			}

			this.flex = new FlexProcess (modifiedFlex);
			this.flex.Raided += new EventHandler (HandleRaidOnFlex);

			modelFix = null;
			this.service = new StaServiceDomainThread (modifiedService);
			this.shell = new StaShellDomainThread (modifiedShell);

			shutdown = null;

			// These fields are not available on Built-in STA Daemon.
			staDaemonConfig = null;
			staServiceOption = null;
			staShellOption = null;
		}
		#endregion

		#region Priperty
		public StaDaemonForm Form
		{
			get { return form; }
		}
		#endregion

		#region Method
		void StartFlex (object sender, EventArgs args)
		{
			try
			{
				flex.Start ();
			}
			catch (Agilent.B1500.Nls.NlsException except)
			{
				StaDaemonForm.Post (except);
			}
		}

		/// <summary>
		/// Raised on the flex thread. The flex lock serialises this with database backup and
		/// restore, so the form closes only after a running database dialog has returned.
		/// </summary>
		void HandleRaidOnFlex (object sender, EventArgs args)
		{
			lock (flex) // Assumed to be called in flex.
				form.BeginInvoke (new MethodInvoker (HandleRaidOnFlex));
			
			// This method is called when maintenance cable is plugged.
			// STA Daemon must immediately terminate itself.
			// To proceed, FlexProcess.Dispose must be called but it is not
			// property of FlexProcess that STA Daemon can dispose it.
			// So STA Daemon instead make STA Daemon Form stop accepting
			// Windows message and terminate itself.
		}

		/// <summary>
		/// Runs on the UI thread through BeginInvoke. Closing the form triggers StartShutdown
		/// through the Closing event.
		/// </summary>
		void HandleRaidOnFlex ()
		{
			form.Notify (new FlexFoeException ());
			form.Close ();
		}

		void StartDesktopOperation (object sender, EventArgs args)
		{
			try
			{
				// An unconfigured bus forces the setup dialog before anything else can be chosen.
				if (staServiceOption.GpibConfigurationOption.NotConfigured)
					form.GpibConfigurationForm.ShowDialog ();
				if (staServiceOption.DepotLocationOption.Enabled)
					form.EnableDepotLocationSetup ();
				else
					form.DisableDepotLocationSetup ();
			}
			catch (Agilent.B1500.Nls.NlsException except)
			{
				form.Notify (except);
			}
			catch (SystemException except)
			{
				form.Notify (except, "Unexpected System Error");
			}
		}

		void SwitchToSta (object sender, EventArgs args)
		{
			// Mono raises Load again when ShowForm re-creates the window handle (ShowInTaskbar);
			// auto start must run once.
			form.Load -= new EventHandler (SwitchToSta);
			try
			{
				SwitchToSta ();
			}
			catch (Agilent.B1500.Nls.NlsException except)
			{
				form.Notify (except);
			}
			catch (SystemException except)
			{
				form.Notify (except, "Unexpected System Error");
			}
		}

		// NI tool call triggered from this method should not pend this method.
		// This method can pend any NI tool call. Assuming Form properly
		// implemented, any message from user can not be processed during a call
		// of this method.
		void SwitchToDesktopSta (object sender, EventArgs args)
		{
			try
			{
				if (BeginModelFix ())
					return;

				lock (form)
					if (modelFix == null)
					{
						SwitchToDesktopSta
							(staServiceOption.CreateArgumentList (),
							staShellOption.CreateArgumentList ());
						return;
					}

				EndModelFix (true);
			}
			catch (Agilent.B1500.Nls.NlsException except)
			{
				form.Notify (except);
			}
			catch (SystemException except)
			{
				form.Notify (except, "Unexpected System Error");
			}
		}

		// This method starts EasyEXPERT with model fix process if needed for
		// Desktop EasyEXPERT.
		// This method can pend. Assuming Form properly implemented, any message
		// from user can not be processed during a call of this method.
		bool BeginModelFix ()
		{
			// No freezed operation on Built-in STA Daemon.
			if (!staDaemonConfig.IsDesktop ())
				return false;

			// Poll model feature is unnecessary if STA Service will be offline.
			if (staDaemonConfig.LineState == LineState.Offline)
				return false;

			lock (form)
			{
				if (modelFix != null)
					return false;

				// Created under the form lock so EndModelFix and ShutDown never see a half-started
				// process. A failed start disposes it and clears the field before rethrowing.
				modelFix = new PollModelProcess (staDaemonConfig);

				try
				{
					modelFix.Exited += new PollModelProcess.ExitEventHandler
						(FixModel);
					modelFix.Start ();
				}
				catch (Exception)
				{
					modelFix.Dispose ();
					modelFix = null;
					throw;
				}
			}

			if (form.InvokeRequired)
				form.Invoke (new StaDaemonForm.Awaiting
					(form.Await), StartUp.Title, StartUp.Operation);
			else
				form.Await (StartUp.Title, StartUp.Operation);

			return true;
		}

		// This method ends Desktop EasyEXPERT starting sequence if needed.
		// This method can pend. Assuming Form properly implemented, any message
		// from user can not be processed during a call of this method.
		void EndModelFix ()
		{
			EndModelFix (false);
		}

		/// <summary>
		/// With terminate false the poll process is only disposed, on the assumption that it has
		/// already exited. With true it gets modelFixGrace (5 s) to stop before being killed. The
		/// form is resumed even when disposal throws.
		/// </summary>
		void EndModelFix (bool terminate)
		{
			try
			{
				// Lock free sections that can instantiate ModelFix:
				//   BeginModelFix(): pending sections
				//   FixModel (): from raised PollModelProcess.Exited event
				lock (form)
					if (modelFix != null)
						try
						{
							if (terminate && !modelFix.Stop (modelFixGrace))
								modelFix.Kill ();
						}
						finally
						{
							modelFix.Dispose ();
							modelFix = null;
						}
			}
			finally
			{
				if (form.InvokeRequired)
					form.Invoke (new MethodInvoker (form.Resume));
				else
					form.Resume ();
			}
		}

		// This method swithes Desktop EasyEXPERT to STA Daemon i.e. flex
		// monitor, and starts EasyEXPERT based on result of model poll process.
		void FixModel (PollModelProcess sender, PollModelProcess.ExitEventArgs args)
		{
			try
			{
				try
				{
					args.AssertNoError ();

					if (args.Model.Length > 0)
					{
						staDaemonConfig.ModelName = args.Model;
						SwitchToDesktopSta (
							staServiceOption.CreateArgumentList (),
							staShellOption.CreateArgumentList ());
					}
				}
				catch (Agilent.B1500.Nls.NlsException except)
				{
					form.Notify (except);
				}
				catch (SystemException except)
				{
					form.Notify (except, "Unexpected System Error:");
				}
			}
			finally
			{
				// Posted rather than invoked, so EndModelFix runs after this handler returns and
				// does not dispose the process while its own event is still running.
				form.BeginInvoke (new MethodInvoker (EndModelFix));
			}
		}

		/// <summary>
		/// Replaces the default threads with ones that carry the current configuration, so a newly
		/// fixed model name reaches the service.
		/// </summary>
		void SwitchToDesktopSta (string [] serviceArgs, string [] shellArgs)
		{
			service = new StaServiceDomainThread (serviceArgs);
			shell = new StaShellDomainThread (shellArgs);
			SwitchToDesktopSta ();
		}

		void VerifyDatabase ()
		{
			// When database location is valid, EasyEXPERT aggregates
			// database information to show application status information
			// properly. This operation can not be trussted to
			// EasyEXPERT application because EasyEXPERT can be closed by
			// user before finish this operation because of its long time
			// execution. Incomplete disposing will result in invalid
			// restoration of database.
			if (!System.IO.Directory.Exists (depotLocation.Path))
				return;

			// Runs synchronously; the service starts only after the process returns. A missing
			// directory skips the check.
			using (LibRcvProcess process = new LibRcvProcess (depotLocation.Path))
				process.Start ();
		}


		void BackupDatabase
			(object sender, EventArgs args)
		{
			// [Note] Maintenance cable handling is responsibility of each
			// database operation. After maintenance cable is plugged to GPIB
			// Bus 07, flex process will be stopped. Therefore STA Service
			// should not accepts any database operation because it should start
			// maintenance loop process at once.
			lock (flex)
				BackupDatabase ();
		}

		void BackupDatabase ()
		{
			// Each operation gets a fresh default log writer, disposed once the dialog closes.
			using (System.IO.StreamWriter log = LogWriter.CreateDefaultStreamWriter ())
			{
				string databasePath = depotLocation.Path;
				BackupCreationCoordinatorUI coordinatorUI = new BackupCreationCoordinatorUI ();
				BackupCreationCoordinator coordinator
					= new BackupCreationCoordinator (databasePath, coordinatorUI);
				coordinator.SetLogWriter (log);

				// Since Designer.cs will work oddly, use manual management of
				// MdiChild.Visible to avoid special work around of Designer.cs:
				//  BackupCreationCoordinatorUI.Show ()
				form.Visible = false;
				try
				{
					coordinatorUI.ShowDialog ();
				}
				finally
				{
					form.Visible = true;
				}
			}
		}


		void RestoreDatabase (object sender, EventArgs args)
		{
			// [Note] Maintenance cable handling is responsibility of each
			// database operation. After maintenance cable is plugged to GPIB
			// Bus 07, flex process will be stopped. Therefore STA Service
			// should not accepts any database operation because it should start
			// maintenance loop process at once.
			lock (flex)
				RestoreDatabase ();
		}

		private void RestoreDatabase ()
		{
			using (System.IO.StreamWriter log = LogWriter.CreateDefaultStreamWriter ())
			{
				string databasePath = depotLocation.Path;
				DatabaseRestorationCoordinatorUI coordinatorUI = new DatabaseRestorationCoordinatorUI ();
				DatabaseRestorationCoordinator coordinator
					= new DatabaseRestorationCoordinator (databasePath, coordinatorUI);
				coordinator.SetLogWriter (log);

				// Since Designer.cs will work oddly, use manual management of
				// MdiChild.Visible to avoid special work around of Designer.cs:
				//  PdsRestorationCoordinatorUI.Show ()
				form.Visible = false;
				try
				{
					coordinatorUI.ShowDialog ();
				}
				finally
				{
					form.Visible = true;
				}
			}
		}

		void StartShutdown (object sender, CancelEventArgs args)
		{
			StartShutdown ();
		}

		void StartShutdown (object sender, EventArgs args)
		{
			StartShutdown ();
		}

		/// <summary>
		/// Only the first request creates the thread. Later Closing or SessionEnding events reuse
		/// it, so shutdown runs once.
		/// </summary>
		void StartShutdown ()
		{
			if (shutdown == null)
				(shutdown = new Thread (new ThreadStart (ShutDown))).Start ();
		}

		void WaitForShutdown (object sender, EventArgs args)
		{
			// Blocks the UI thread in Closed until child processes are stopped, so the process
			// does not exit first.
			if (shutdown != null && shutdown.IsAlive)
				try
				{
					shutdown.Join ();
				}
				catch (ThreadStateException)
				{
					// Occurs on repeated invocation of ShutDown.
				}
		}

		void UpdateAutoStart (object sender, EventArgs args)
		{
			userPreference.AutoStart = form.AutoStartChecked;
			userPreference.Record ();
		}

		void ShutDown () // Runs in a special thread.
		{
			// The mutex is never released here, since the process is about to exit.
			staMutex.WaitOne (); // Waits for possible other standby operation.

			// STA can break the flex process, i.e., flexGrace can be
			// exceeded. STA Daemon can not accompany STA.
			// In that case, EasyEXPERT occurs an error because database
			// is locked. To avoid such operation, break the flex process.
			if (!flex.Stop (flexGrace))
				flex.Kill ();

			// STA Daemon which is capable of Desktop EasyEXPERT has a
			// Poll Model Process which should be terminated while STA
			// Daemon waits.
			lock (form)
				if (modelFix != null && !modelFix.Stop (modelFixGrace))
					modelFix.Kill ();
		}

		/// <summary>
		/// The order matters: flex must be stopped before the database check, and the check must
		/// finish before the service and shell start on the same database.
		/// </summary>
		void SwitchToSta ()
		{
			if (!flex.Stop (flexGrace))
				flex.Kill ();

			VerifyDatabase ();
			service.Start ();
			shell.Start ();

			// A separate thread waits on the domains so the UI thread stays responsive. The same
			// holds for the desktop variant below.
			Thread monitor = new Thread (new ThreadStart (MonitorSta));
			monitor.Start ();

			if (form.InvokeRequired)
				form.Invoke (new MethodInvoker (HideForm));
			else
				HideForm ();
		}

		void SwitchToDesktopSta () // Except STA Daemon
		{
			if (!flex.Stop (flexGrace))
				flex.Kill ();

			VerifyDatabase ();
			service.Start ();
			shell.Start ();

			Thread monitor = new Thread (new ThreadStart (MonitorDesktopSta));
			monitor.Start ();

			if (form.InvokeRequired)
				form.Invoke (new MethodInvoker (HideForm));
			else
				HideForm ();
		}

		void MonitorSta ()
		{
			WaitForSta ();

			// After STA Service-Shell domain is destroyed, flex process
			// restarts only if shutdown process has not been started.
			if (shutdown != null)
				return;

			try
			{
				flex.Start ();
			}
			catch (Agilent.B1500.Nls.NlsException except)
			{
				StaDaemonForm.Post (except);
			}

			if (form.InvokeRequired)
				form.Invoke (new MethodInvoker (ShowForm));
			else
				ShowForm ();
		}

		void MonitorDesktopSta ()
		{
			WaitForSta ();
			// Designer.cs does not put code to dispose forms that exit from
			// main form. Such cleanup must be managed by main form. In binary
			// only distribution scheme, it must be carefully managed.
			//   In ShowDialog mode, such form invokes not only dispose but also
			// close. Either or both events are used to notify whether specific
			// form is closed.

			// This line is executed after completion of all method call
			// triggered by this thread if needed. It means that no invoke
			// request is created after main form is closed.
			if (form.InvokeRequired)
				form.Invoke (new MethodInvoker (form.Close));
			else
				form.Close ();
		}

		/// <summary>
		/// The service is joined even when joining the shell throws, so both domains are finished
		/// before the caller continues.
		/// </summary>
		void WaitForSta ()
		{
			try
			{
				shell.Join ();
			}
			catch (Agilent.B1500.Nls.NlsException except)
			{
				StaDaemonForm.Post (except);
			}
			finally
			{
				try
				{
					service.Join ();
				}
				catch (Agilent.B1500.Nls.NlsException except)
				{
					StaDaemonForm.Post (except);
				}
			}
		}

		// Assumed to be called on main thread of this process by
		// CancelEventHandler, e.g., in event of configuration form closing.
		void Notify (object sender, ExceptionEventArgs args)
		{
			try
			{
				// Rethrown only to reuse the catch clauses below. Exceptions outside both base
				// types escape to the caller.
				throw args.Exception;
			}
			catch (Agilent.B1500.Nls.NlsException except)
			{
				form.Notify (except);
			}
			catch (SystemException except)
			{
				form.Notify (except, "Unexpected System Error");
			}
		}

		void UpdateStaDaemonConfig (object sender, EventArgs args)
		{
			// Assumed to be called on main thread of this process by
			// EventHandler, e.g., in event of configuration form committed.
			try
			{
				staDaemonConfig.Save ();
			}
			catch (Agilent.B1500.Nls.NlsException except)
			{
				form.Notify (except);
			}
			catch (SystemException except)
			{
				form.Notify (except, "Unexpected System Error");
			}
		}

		void ShowForm ()
		{
			form.Show ();
			form.ShowInTaskbar = true;
			form.WindowState = FormWindowState.Normal;
		}

		void HideForm ()
		{
			form.Hide ();
		}
		#endregion

		#region Class method
		[STAThread]
		private static void Main (string [] args)
		{
			if (KB899153Evasion.Evade (args))
				return;

			try
			{
				// Any command-line argument selects developer mode and bypasses the configuration
				// file.
				if (args.Length > 0) // Unary constructor is always developer mode.
				{
					// Developer mode.
					RunStaDaemon (args);
				}
				else
				{
					StaDaemonConfig config = SecureStaDaemonConfig ();
					if (config.IsDesktop ()) // Desktop EasyEXPERT
						RunDesktopStaDaemon (config);
					else // Built-in EasyEXPERT
						RunStaDaemon (config);
				}
			}
			catch (MultipleStaDaemonException except)
			{
				StaDaemonForm.Post (except);
			}
			catch (InvalidStaDaemonConfigFileException except)
			{
				StaDaemonForm.Post (except);
			}
		}

		private static StaDaemonConfig SecureStaDaemonConfig ()
		{
			StaDaemonConfig staDaemonConfig;

			// Config loading runs inside a 5 s evasion scope, the same helper that Main first
			// checks with the raw arguments.
			using (new KB899153Evasion (TimeSpan.FromSeconds (5)))
			{
				staDaemonConfig = new StaDaemonConfig ();
			}

			return staDaemonConfig;
		}

		private static void RunDesktopStaDaemon
			(IStaDaemonConfig staDaemonConfig)
		{
			Application.Run (new StaDaemon (staDaemonConfig).Form);
		}

		private static void RunStaDaemon (IStaDaemonConfig staDaemonConfig)
		{
			Application.Run (new StaDaemon
				(null, null, null, staDaemonConfig).Form);
		}

		private static void RunStaDaemon (string [] args)
		{
			string []
				flexArgs, serviceArgs, shellArgs;

			try
			{
				GetArgs (args,
					out flexArgs, out serviceArgs, out shellArgs);
			}
			catch (ArgumentException except)
			{
				StaDaemonForm.Post (except, "SDA daemon option usage:");
				return;
			}

			Application.Run (new StaDaemon
				(flexArgs, serviceArgs, shellArgs).Form);
		}

		/// <summary>
		/// Splits arguments into lists after the --flex, --service and --shell markers. Markers are
		/// case-insensitive, and a repeated marker keeps appending to the same list. Example:
		/// "--flex a b --shell c" gives flex {a, b}, service {}, shell {c}. Any argument before the
		/// first marker throws.
		/// </summary>
		private static void GetArgs
			(string [] args,
			out string [] flex, out string [] service, out string [] shell)
		{
			ArrayList flexArgs = new ArrayList ();
			ArrayList serviceArgs = new ArrayList ();
			ArrayList shellArgs = new ArrayList ();

			ArrayList currentArgs = null;

			for (int i = 0; i < args.Length; i++)
				if (args [i].ToLower () == "--flex")
					currentArgs = flexArgs;
				else if (args [i].ToLower () == "--service")
					currentArgs = serviceArgs;
				else if (args [i].ToLower () == "--shell")
					currentArgs = shellArgs;
				else if (currentArgs != null) // In arg list.
					currentArgs.Add (args [i]);
				else
					throw new System.ArgumentException (
						"Options:\n" +
						"  [--flex [dir [exe [arg1 [arg2...]]]]]\n" +
						"  [--service [dir [exe [arg1 [arg2...]]]]]\n" +
						"  [--shell [dir [exe [arg1 [arg2...]]]]]");

			flex = (string []) flexArgs.ToArray (typeof (string));
			service = (string []) serviceArgs.ToArray (typeof (string));
			shell = (string []) shellArgs.ToArray (typeof (string));
		}

		private static void PresetDebug ()
		{
			System.Diagnostics.DefaultTraceListener listener
				= new DefaultTraceListener ();
			listener.LogFileName = @"C:/StaDaemon.log";
			Debug.Listeners.Remove (new DefaultTraceListener ());
			Debug.Listeners.Add (listener);
			Debug.AutoFlush = true;
		}

		public static void DebugWriteLine (string value)
		{
		}
		#endregion

		#region Nested class
		/// <summary>
		/// Both variants show the same product name.
		/// </summary>
		class Product
		{
			public const string Builtin = "EasyEXPERT";
			public const string Desktop = "EasyEXPERT";
		}
		class StartUp
		{
			public const string Title = "Starting EasyEXPERT...";
			public const string Operation = "Cancel";
		}
		#endregion
	}
}
