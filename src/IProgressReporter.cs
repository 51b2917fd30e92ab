namespace Agilent.B1500.StaDaemon
{
	using System;

	/// <summary>
	/// Summary description for IProgressReporter.
	/// </summary>
	public interface IProgressReporter
	{
		/// <summary>
		/// Reported carries no value, so listeners call GetProgress to read it.
		/// </summary>
		int GetProgress();
		event EventHandler Reported;
	}
}
