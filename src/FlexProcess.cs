using System;
using System.Diagnostics;
using System.IO;
using System.Timers;
using System.Threading;

namespace Agilent.B1500.StaDaemon
{
	/// <summary>
	/// Owns one child process at a time, guarded by a mutex, and kills it when the Connection
	/// Expert process shows up.
	/// </summary>
	public class FlexProcess : IDisposable
	{
		public class Default
		{
			public const string Directory = "../../FLEX-GUI";
			public const string Executable = "FlexPrg.exe";
		}


		public class Fallback
		{
			public const string Directory = ".";
			public const string Executable = "FlexStub.exe";
		}


		public class Instruction
		{
			public const char Stop = '#'; // '#':Ctrl+T. '!':Ctrl+A.
		}


		public class Foe
		{
			public const string ConnectionExpert = "Agilent.TMFramework.Connectivity.AceApplication";
		}


		private ProcessStartInfo info;
		// To synchronize GUI and FLEX:
		private Mutex mutex;
		// To manage FLEX process:
		private Process process;
		// To detect Connection Expert:
		private System.Timers.Timer alerter;
		// To react to Connection Expert:
		private EventHandler raided;
		
		public FlexProcess() : this(null, null, null)
		{
			// Do nothing.
		}

		/// <summary>
		/// Argument one is the directory, two the executable, and the rest are rejoined as the
		/// command line, e.g. {"d","e","a b","c"} gives "\"a b\" c ".
		/// </summary>
		public FlexProcess(string[] args) : this(
			args.Length > 0 ? args[0] : null,
			args.Length > 1 ? args[1] : null,
			args.Length > 2 ? CatenateArgs(args, 2) : null
		)
		{
			// Do nothing.
		}
		
		public FlexProcess(string directory, string executable, string arguments)
		{
			this.info = new ProcessStartInfo();

			// Uses the default layout only when the default executable exists relative to the
			// current directory; otherwise the stub is used.
			if (TestDefault()) {
				// Working directory:
				info.WorkingDirectory = 
					Path.GetFullPath(directory == null ? Default.Directory : directory);
				// Executable fule:
				info.FileName = 
					Path.GetFullPath(Path.Combine(info.WorkingDirectory, executable == null ? Default.Executable : executable));
			} else {
				info.WorkingDirectory =
					Path.GetFullPath(directory == null ? Fallback.Directory : directory);
					info.FileName =
					Path.GetFullPath(Path.Combine(info.WorkingDirectory, executable == null ? Fallback.Executable : executable));
			}
			// Command-line option:
			info.Arguments = arguments == null ? String.Empty : arguments;
			// Options:
			info.CreateNoWindow = true;
			// Shell execute must be off for standard input to be redirected.
			info.UseShellExecute = false;
			// I/O redirections:
			info.RedirectStandardInput = true;
			info.RedirectStandardError = false;
			info.RedirectStandardOutput = false;

			this.mutex = new Mutex();
			this.process = null;

			this.alerter = new System.Timers.Timer(500);
			// The watchdog is wired only for the real program, so the stub keeps running while
			// Connection Expert is open.
			if (Path.GetFileName(info.FileName) != Fallback.Executable) {
				alerter.Elapsed += new ElapsedEventHandler(ReactToFoe);
			}

			// A no-op subscriber keeps the event non-null, so raising it needs no null check.
			this.raided = new EventHandler(FallbackHandler);
		}

		public void Dispose()
		{
			alerter.Close();
			if (this.process != null) {
				this.process.Close();
			}
			this.mutex.Close();
		}

		public event EventHandler Raided {
			add { this.raided += value; }
			remove { this.raided -= value; }
		}

		public void Start()
		{
			// The mutex serializes Start, Stop, Kill and the timer thread's Kill, so the process
			// field is never swapped mid-use.
			this.mutex.WaitOne();
			try {
				if (this.process != null) {
					if (!this.process.HasExited) {
						// A second Start while running leaves the existing process alone.
						return; // Do nothing if is already running.
					}
					// A process that has exited by itself is released and started again.
					this.process.Close();
					this.process = null;
				}

				try {
					this.process = Process.Start(this.info);
					this.alerter.Start();
				} catch (SystemException inner) {
					throw new FlexInvocationException(this.info.FileName, this.info.Arguments, inner);
				}
			}
			finally {
				this.mutex.ReleaseMutex();
			}
		}

		// Wait until FLEX process finishes before the time runs out.
		// Returns true if exited. Returns glse if even timeout.
		public bool Stop(TimeSpan timeout)
		{
			this.mutex.WaitOne();
			try {
				if (this.process == null) {
					return true;
				}

				// The stop character goes through redirected standard input and must be flushed,
				// or the child never sees it. A child that has already exited has closed its input;
				// the wait below then reports it as exited.
				try {
					this.process.StandardInput.Write(Instruction.Stop);
					this.process.StandardInput.Flush();
				} catch (IOException) {
				}
				// On timeout the process is kept and the timer keeps running, so the caller may
				// retry or call Kill.
				if (this.process.WaitForExit((int)timeout.TotalMilliseconds)) {
					alerter.Stop();
					this.process.Close();
					this.process = null;
					return true;
				}

				return false;

				// No more things to do.
			}
			finally {
				this.mutex.ReleaseMutex();
			}
		}

		// No waiting. Immediately kills the FLEX process if running.
		public void Kill()
		{
			this.mutex.WaitOne();
			try {
				if (this.process == null) {
					return; // Do nothing if it never starts.
				}

				alerter.Stop();
				this.process.Kill();
				this.process.Close();
				this.process = null;

				// No more things to do.
			}
			finally {
				this.mutex.ReleaseMutex();
			}
		}

	
		// Ensures that another process using VISA does not run during communication between GUI and FLEX.
		private void ReactToFoe(Object sender, ElapsedEventArgs args)
		{
			// Runs on a timer thread every 500 ms; Kill takes the same mutex as Start and Stop.
			// Ticks may overlap, so only the tick that finds the process and kills it raises
			// Raided; the event is raised after the mutex is released.
			bool killed = false;
			this.mutex.WaitOne();
			try {
				if (this.process != null && Process.GetProcessesByName(Foe.ConnectionExpert).Length > 0) {
					this.Kill();
					killed = true;
				}
			}
			finally {
				this.mutex.ReleaseMutex();
			}
			if (killed) {
				this.raided(this, EventArgs.Empty);
			}
		}
		
		private static bool TestDefault()
		{
			try {
				// Any failure while checking the default path counts as absent and selects the
				// fallback.
				return (new FileInfo(Path.Combine(Default.Directory, Default.Executable))).Exists;
			} catch {
				return false;
			}
		}

		// Must be a great way to do...! Cannot find it. :-(
		private static string CatenateArgs(string[] args, int index)
		{
			string result = String.Empty;
			for (; index < args.Length; index++) {
				string s = args[index];
				if (s != null) {
					if (ContainsWhiteSpace(s)) {
						// Arguments with whitespace are quoted so they stay one argument; null
						// entries are skipped and a trailing space is always left.
						result += '"' + s + '"';
					} else {
						result += s;
					}
					result += ' '; // Arguments are delimited by one or more spaces or tab characters.
				}
			}
			return result;
		}

		private static bool ContainsWhiteSpace(string value)
		{
			for (int i = 0; i < value.Length; i++) {
				if (Char.IsWhiteSpace(value[i])) {
					return true;
				}
			}
			return false;
		}

		// It might difficult to detect cases where FLEX process was kiiled by the user.
		private static void FallbackHandler(Object sender, EventArgs args)
		{
		}
	}// class FlexProcess
}
