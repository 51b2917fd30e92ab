/*
 * Receiver for progress display: callers set a title, status text and progress out of a total,
 * toggle the progress and abort/retry controls, and hear Aborted or Retried back from the user.
 */
namespace Agilent.B1500.StaDaemon
{
    using System;

	/// <summary>
    /// Summary description for IProgressListener.
	/// </summary>
	public interface IProgressListener
	{
		event EventHandler Aborted;
		event EventHandler Retried;

		void SetTitle(string title);

		void DescribeStatus(string status);
		void SetProgress(int progress, int total);

		void EnableProgress(bool enable);
		void EnableAbortRetry(bool enable);

		void SetAborted(bool aborted);
	}
}
