/*
 * Runs PollModel.exe from the service directory as a hidden child process with all three standard
 * streams redirected. Start launches it, Stop asks it to finish by sending a newline on stdin and
 * then waits, and Kill ends it forcibly. On exit, the whole of stderr and stdout is read, trimmed
 * and handed to Exited subscribers along with the exit code. One lock object serializes Start,
 * Stop, Kill and the exit handling.
 */
using System;
using System.Diagnostics;
using System.IO;


namespace Agilent.B1500.StaDaemon
{
	public class PollModelProcess : IDisposable
    {
        public const string Executable = "PollModel.exe";
        public delegate void ExitEventHandler(PollModelProcess sender, ExitEventArgs args);
		/// <summary>
		/// Result of one run: Model is the trimmed stdout and Error the trimmed stderr, and neither
		/// is ever null.
		/// </summary>
		public class ExitEventArgs : EventArgs
		{
			public readonly int Code;
			public readonly string Model;
			public readonly string Error;

			public ExitEventArgs(int code, string model, string error)
			{
				this.Code = code;
				this.Model = (model != null ? model : string.Empty);
				this.Error = (error != null ? error : string.Empty);
			}

            /// <summary>
            /// Any non-empty stderr counts as failure, whatever the exit code, and its text becomes
            /// the exception's reason.
            /// </summary>
            public void AssertNoError()
            {
                if (this.Error.Length == 0)
                {
                    return;
                }

                throw new PollModelFailureException(this.Error);
            }
        }

		/// <summary>
		/// Defaults are no delay, a one-second interval and a ten-minute duration, which reach the
		/// command line as 0, 1 and 600.
		/// </summary>
		public PollModelProcess(IGpibConfiguration gpib)
			: this(gpib, TimeSpan.Zero, TimeSpan.FromSeconds(1), TimeSpan.FromMinutes(10))
		{
		}

		public PollModelProcess(IGpibConfiguration gpib, TimeSpan delay, TimeSpan interval, TimeSpan duration)
		{
			if (gpib == null)
			{
				throw new ArgumentNullException();
			}

            this.sync = new object();
			this.process = new Process();

			ProcessStartInfo info = new ProcessStartInfo();
            info.WorkingDirectory = PredicateWorkingDirectory();
            // Full path of the executable inside the working directory; Start also reports this
            // path if launching fails.
            info.FileName = Path.GetFullPath(Path.Combine(info.WorkingDirectory, Executable));
			// Arguments are space-separated in a fixed order: interface, device address, then
			// delay, interval and duration in seconds. Interface GPIB0 at address 17 with the
			// defaults gives "GPIB0 17 0 1 600". Fractional seconds are formatted by the current
			// culture.
			info.Arguments = string.Join(" ", new string[]
            {
                gpib.InterfaceName,
                gpib.DeviceAddress.ToString(),
                delay.TotalSeconds.ToString(),
                interval.TotalSeconds.ToString(),
                duration.TotalSeconds.ToString(),
            });
			info.CreateNoWindow = true;
			info.UseShellExecute = false;	// Must set false in order to prevent another console window from popping.
			// Stdin must be redirected for Stop to write its newline. Stdout and stderr are
			// redirected so HandleProcessExit can read the result and error text.
			info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;

			this.process.StartInfo = info;
			// Without EnableRaisingEvents, Process never raises Exited, and no ExitEventArgs would
			// reach subscribers.
			this.process.EnableRaisingEvents = true;
			this.process.Exited += new EventHandler(HandleProcessExit);

			// No-op default, so HandleProcessExit can invoke the delegate without a null check.
			this.exited = new ExitEventHandler(Fallback);
		}

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Close releases the Process object's resources; it does not stop the child process.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
			    this.process.Close();
            }
        }

		public event ExitEventHandler Exited
		{
			add
			{
				this.exited += value;
			}
			remove
			{
				this.exited -= value;
			}
		}

		public void Start()
		{
            lock (this.sync)
            {
                try
                {
			        this.process.Start();
                }
                catch (SystemException e)
                {
                    // Keeps the original SystemException as the inner exception and records the
                    // command that failed.
                    throw new PollModelInvocationException(this.process.StartInfo.FileName, this.process.StartInfo.Arguments, e);
                }
            }
		}
        
        /// <summary>
		/// Returns true if it stopped successfully.
		/// </summary>
		public bool Stop(TimeSpan timeout)
		{
            // StandardInput is only available after Start, so Stop needs a started process.
            lock (this.sync)
            {
                // Write a new line to be sent to PollModel's stdin.
                this.process.StandardInput.WriteLine();
                this.process.StandardInput.Flush();
                // The timeout is cast to whole milliseconds. If false is returned, the child may
                // still exit later, and Exited still fires when it does.
                if (!this.process.WaitForExit((int)timeout.TotalMilliseconds))
                {
                    return false;
                }

                return true;
            }
		}

        public void Kill()
        {
            lock (this.sync)
            {
                try
                {
                    this.process.Kill();
                }
                catch (InvalidOperationException)
                {
                    // Nothing to do. Not knowing whether the process exists or not.
                }
            }
        }

		/// <summary>
		/// Runs on a thread-pool thread when the child exits. Subscribers run while sync is held,
		/// so Start, Stop or Kill called from another thread waits until they return.
		/// </summary>
		private void HandleProcessExit(object sender, EventArgs args)
		{
            lock (this.sync)
            {
                try
                {
                    // Both streams are read to their end after exit; trimmed stdout becomes Model
                    // and trimmed stderr becomes Error.
                    string error = this.process.StandardError.ReadToEnd().Trim();
                    string result = this.process.StandardOutput.ReadToEnd().Trim();
                    // Exceptions thrown by subscribers are also swallowed by the catch below.
                    this.exited(this, new ExitEventArgs(this.process.ExitCode, result, error));
                }
                catch (Exception) // Not to throw an exception from the underlying process.
                {
                }
            }
		}

		private static string PredicateWorkingDirectory()
		{
            // The working directory is the service directory as a full path, so the executable is
            // looked for there.
            return Path.GetFullPath(StaDirectories.Service);
		}

		private static void Fallback(PollModelProcess sender, ExitEventArgs args)
		{
        }

		private object sync;
		private Process process;
		private ExitEventHandler exited;
	}
}
