/*
 * Polls a directory once a second on its own thread and raises Increased when the number of
 * immediate subdirectories grows between two polls. Start, Stop and handler add and remove all
 * take a lock on the path string, but the polling thread reads the count and flags without it. A
 * missing or unreadable directory counts as -1, and a poll that follows a -1 never fires the
 * event.
 */
using System;
using System.IO;
using System.Threading;

namespace Agilent.B1500.StaDaemon
{
	internal class SubdirectoryWatcher
	{
		private static readonly TimeSpan pollingSpan = TimeSpan.FromSeconds(1.0);
		
		private readonly string path;

		private volatile bool aborted;
		private int count;
		private volatile Thread polling;
        private event EventHandler increased;
		
		public SubdirectoryWatcher(string path)
		{
            if (path == null)
            {
                throw new ArgumentNullException();
            }

			this.path = path;

			this.aborted = false;
			// The baseline is taken here, so subdirectories that already exist before Start never
			// raise the event.
			this.count = CountSubdirectories(this.path);
			this.polling = null;
            // A no-op handler keeps the delegate non-null, so Poll can invoke it without a null
            // check even after every subscriber is removed.
            this.increased = new EventHandler(Fallback);
        }
		
		public event EventHandler Increased
		{
			add
			{
				lock (this.path)
				{
                    this.increased += value;
				}
			}
		
			remove
			{
				lock (this.path)
				{
                    this.increased -= value;
				}
			}
		}

        public void Start()
        {
            lock (this.path)
            {
                if (this.polling != null)
                {
                    return;
                }

                this.StartPolling();
            }
        }
		
        public void Stop()
        {
            lock (this.path)
            {
                if (this.polling == null)
                {
                    return;
                }

                this.StopPolling();
            }
        }

        private void StartPolling()
        {
            this.aborted = false;
            this.polling = new Thread(this.Poll);
            this.polling.Start();
		}

        private void StopPolling()
		{
            this.aborted = true;
            this.polling = null;
        }

        private void Poll()
		{
			while (true)
			{
				int count = this.count;

                this.count = CountSubdirectories(this.path);

				// Example: counts of 3 and then 4 fire once. A count of -1 followed by 4 does not
				// fire, because a failed count is not used as a baseline.
				if (count >= 0 && this.count > count)
				{
                    this.increased(this, EventArgs.Empty);
				}

                // The abort flag is checked after the count, so stopping still takes one final
                // count. A thread that is no longer the polling one ends too, so a Start soon
                // after Stop does not leave the old thread running beside the new one.
                if (this.aborted || this.polling != Thread.CurrentThread)
                {
                    return;
                }
                
                Thread.Sleep(SubdirectoryWatcher.pollingSpan);
			}
		}

		private static int CountSubdirectories(string path)
		{
			try
			{
				return Directory.Exists(path) ? Directory.GetDirectories(path).Length : -1;
			}
			catch
			{
				return -1;
			}
		}

        private static void Fallback(object sender, EventArgs e)
        {
        }
	}
}
