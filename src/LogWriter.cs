using System;
using System.IO;

namespace Agilent.B1500.StaDaemon
{
	public class LogWriter
	{
		public static StreamWriter CreateDefaultStreamWriter()
		{
			// Opened in append mode, so earlier log entries are kept.
			return new StreamWriter(GetAllUsersLogFilePath(), true);
		}
		
		private StreamWriter writer;
		
		public LogWriter(StreamWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException();
			}
			
			this.writer = writer;
		}

		public void WriteLine(string message)
		{
			this.WriteLineCore(message);
		}

		public void WriteException(Exception e)
		{
			if (e == null)
			{
				return;
			}

            this.WriteLineCore("Exception:" + Environment.NewLine + e.ToString());
		}

		private void WriteLineCore(string message)
		{
            // The timestamp uses the current culture's default format.
            string record = DateTime.Now.ToString() + ": " + message;
			try
			{
                // Write failures are swallowed so logging can never stop the caller.
                this.writer.WriteLine(record);
			}
			catch (Exception)
			{
				// Logging is doing.
			}
		}

		/* Get the log file's full path name
		 * [Program Data]/Agilent/StaDaemon/StaDaemon.log
		 * 
		 * Returns: the log file's full path name
		 */
		private static string GetAllUsersLogFilePath()
		{
			string stadConfigDirectory = StaDirectories.GetConfigDirectory();
			if (!Directory.Exists(stadConfigDirectory))
			{
				try
				{
					// If the directory cannot be created, the log falls back to the working
					// directory.
					Directory.CreateDirectory(stadConfigDirectory);
				}
				catch (Exception)
				{
					// Remedy has no remedy when even the directory cannot be created.
					return ".\\StaDaemon.log";
				}
			}

            return Path.Combine(stadConfigDirectory, "StaDaemon.log");
		}

	}
}
