using System;
using System.Diagnostics;

namespace Agilent.B1500.StaDaemon
{
	/// <summary>
	/// Summary description for KB899153Evasion.
	/// </summary>
	public class KB899153Evasion : IDisposable
	{
		public const string Mnemonic = "KB899153";
		
		public static bool Evade(string[] args)
		{
			// Only a single argument equal to the mnemonic, ignoring case, takes this path;
			// anything else returns false.
			if (args == null || args.Length != 1
				|| args[0].ToUpper() != Mnemonic)
			{
				return false;
			}
			
            try
            {
                // Any exception from construction is swallowed, and true is returned either way.
                new StaDaemonConfig();
            }
            catch
            {
            }

			return true;
		}

		private Process process;

		/// <summary>
		/// Failures to start the helper process are written to standard error and leave process
		/// null, so Dispose does nothing.
		/// </summary>
		public KB899153Evasion(TimeSpan timeout)
		{
			try
			{
				this.process = Secure(timeout);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Error in avoiding KB899153: " + e.ToString());
			}
		}

		~KB899153Evasion()
		{
			this.Dispose(false);
		}

		#region IDisposable
		
		//*********************************************************
		//
		// Implement IDisposable.
		// Do not make this method virtual.
		// A derived class should not be able to override this method.
		public void Dispose()
		{
			this.Dispose(true);

			GC.SuppressFinalize(this);
		}

		//*********************************************************
		//
		// Dispose(bool disposing) executes in two distinct scenarios.
		// If disposing equals true, the method has been called directly
		// or indirectly by a user's code. Managed and unmanaged resources
		// can be disposed.
		// If disposing equals false, the method has been called by the 
		// runtime from inside the finalizer and you should not reference 
		// other objects. Only unmanaged resources can be disposed.
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// A null process means startup failed; there is nothing to kill or close.
				if (this.process == null)
				{
					return;
				}

				try
				{
					// Kill throws InvalidOperationException when the process has already exited,
					// which is expected here.
					this.process.Kill();
				}
				catch (InvalidOperationException)
				{
					// the process has exited before we tried to kill it.
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("Error in avoiding KB899153: " + e.ToString());
				}
				finally
				{
					// Close runs whether Kill succeeded or not, so the process handle is always
					// released.
					this.process.Close();
				}
			}
		}
		
		#endregion IDisposable

		private static Process Secure(TimeSpan timeout)
		{
			Process current = Process.GetCurrentProcess();
			
			try
			{
				// This restarts the current executable with the mnemonic as its only argument,
				// which makes Evade return true in the child. The entry assembly names it on any
				// runtime; under Mono the main module is the runtime itself.
				ProcessStartInfo psi = new ProcessStartInfo(System.Reflection.Assembly.GetEntryAssembly().Location, Mnemonic);
				psi.CreateNoWindow = true;
				psi.UseShellExecute = false;

				Process pev = Process.Start(psi);
				// The wait is bounded by the timeout, and the process is returned even if it is
				// still running.
				pev.WaitForExit((int)timeout.TotalMilliseconds);
				return pev;
			}
			finally
			{
				// Only the handle to the current process is closed; the process itself keeps
				// running.
				current.Close();
			}
		}
	}
}
