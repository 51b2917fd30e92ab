/*
 * Contract for a runnable, abortable unit of work that reports progress, describes itself, exposes
 * success, cancel or failure state and a failure cause, and signals completion.
 */
namespace Agilent.B1500.StaDaemon
{
	using System;

	/// <summary>
	/// Summary description for IPrimitiveOperation.
	/// </summary>
	public interface IPrimitiveOperation : IProgressReporter
	{
		void Run();
		void Abort();

		string GetDescription();
		Exception GetFailReason();

		bool IsSucceeded{get;}
		bool IsCanceled{get;}
		bool IsFailed{get;}

		event EventHandler Completed;
	}
}
