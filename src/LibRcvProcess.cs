/*
 * Runs the external LibRcv.exe tool against a database directory. A hidden verification run comes
 * first, and only if it exits nonzero and the user agrees in a message box does a visible recovery
 * run follow. Start holds the instance's mutex for the whole sequence, so concurrent calls on one
 * instance run one after another, and Dispose closes that mutex.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Agilent.B1500.StaDaemon {
	public class LibRcvProcess : IDisposable {

		public class Default {
			public const string Directory	= @"../Service";
			public const string Executable	= @"LibRcv.exe";
		}

		private static readonly string LibRcvFullPath;

		/// <summary>
		/// The tool is looked up in ../Service relative to this assembly's directory, so an
		/// assembly in dir\Bin resolves to dir\Service\LibRcv.exe.
		/// </summary>
		static LibRcvProcess() {
			string executableDirectory	= Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );
			LibRcvFullPath	= Path.GetFullPath( Path.Combine( Path.Combine( executableDirectory, Default.Directory ), Default.Executable ) );
		}

		private readonly string dbPath;
		private readonly Mutex mutex;
		private bool disposed;

		public LibRcvProcess(string dbPath) {
			if ( dbPath == null ) {
				throw new ArgumentNullException();
			}
			if ( dbPath.Length == 0 ) {
				throw new ArgumentException();
			}

			// The path is made absolute before it is handed to the tool, and it must name an
			// existing directory, or ArgumentException is thrown.
			this.dbPath		= Path.GetFullPath( dbPath );
			if ( !Directory.Exists( this.dbPath ) ) {
				throw new ArgumentException();
			}

			this.mutex		= new Mutex();
			this.disposed	= false;
		}

		public void Dispose() {
			Dispose( true );
		}

		private void Dispose(bool disposing) {
			if ( !this.disposed ) {
				this.mutex.Close();
				this.disposed = true;
			}
		}

		public void Start() {
			// The mutex is unnamed and created per instance, so it serializes calls on this object
			// only. It is released in finally, so early returns and exceptions still free it.
			this.mutex.WaitOne();
			try {

				using ( Process process = new Process() ) {
					process.StartInfo		= CreateForVerification( this.dbPath );
					try {
						process.Start();
						process.WaitForExit();
						// Exit code 0 ends Start with no prompt.
						if ( process.ExitCode == 0 ) {
							return;
						}
					}
					catch ( SystemException exc ) {
						throw new LibRcvInvocationException( process.StartInfo.FileName, process.StartInfo.Arguments, exc );
					}
				}

				// Answering No returns normally without recovery.
				if ( !ConfirmRecovery() ) {
					return;
				}

				using ( Process process = new Process() ) {
					process.StartInfo = CreateForRecovery( this.dbPath );
					try {
						process.Start();
						process.WaitForExit();
						// A nonzero recovery exit is reported as LibRcvFailureException. Start or
						// wait failures of either run become LibRcvInvocationException, naming the
						// executable and its arguments.
						if ( process.ExitCode != 0 ) {
							throw new LibRcvFailureException( "Refer to LibRcv.err in temporary directory." );
						}
					}
					catch ( SystemException exc ) {
						throw new LibRcvInvocationException( process.StartInfo.FileName, process.StartInfo.Arguments, exc );
					}
				}
			}
			finally {
				this.mutex.ReleaseMutex();
			}
		}

		private static bool ConfirmRecovery() {
			string caption		= "EasyEXPERT Database Recovery Utility";
			string text			= "\r\n" +
				"EasyEXPERT has detected your database is corrupted.\r\n" +
				"Do you want to recover it now?\r\n" +
				"\r\n" +
				"Select No if you want to skip recovery this time.\r\n" +
				"You will be prompted to perform recovery next time.";

			DialogResult dlgRVal = MessageBox.Show( text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			return dlgRVal == DialogResult.Yes;
		}

		private static ProcessStartInfo CreateForRecovery(string dbPath) {
			ProcessStartInfo startInfo	= new ProcessStartInfo();
			startInfo.FileName				= LibRcvFullPath;
			startInfo.Arguments				= String.Format( "/DIRPATH:\"{0}\"", dbPath );
			startInfo.CreateNoWindow		= false;
			startInfo.UseShellExecute		= true;
			startInfo.RedirectStandardInput	= false;
			startInfo.RedirectStandardOutput = false;
			startInfo.RedirectStandardError	= false;	// false, because LibRcv.err should be used instead.
			return startInfo;
		}

		/// <summary>
		/// UseShellExecute is false so that CreateNoWindow takes effect and the check runs hidden.
		/// The path is quoted so that spaces in it survive.
		/// </summary>
		private static ProcessStartInfo CreateForVerification(string dbPath) {
			ProcessStartInfo startInfo	= new ProcessStartInfo();
			startInfo.FileName				= LibRcvFullPath;
			startInfo.Arguments				= String.Format( "/DIRPATH:\"{0}\" /VERIFY", dbPath );
			startInfo.CreateNoWindow		= true;
			startInfo.UseShellExecute		= false;
			startInfo.RedirectStandardInput	= false;
			startInfo.RedirectStandardOutput = false;
			startInfo.RedirectStandardError	= false;
			return startInfo;
		}
	}
}
