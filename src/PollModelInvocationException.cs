/*
 * Reports that the poll executable could not be started. PollModelProcess.Start wraps the
 * SystemException together with the executable path and argument string, so the failure names the
 * command it tried.
 */
using System;
using System.Runtime.Serialization;


namespace Agilent.B1500.StaDaemon
{
    [Serializable()]
	public class PollModelInvocationException : InvocationException
	{
		public PollModelInvocationException(string path, string arguments, SystemException inner)
			: base(path, arguments, inner)
		{
		}

		public PollModelInvocationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
