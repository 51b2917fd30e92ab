/*
 * Wraps a system exception as the inner exception and builds the localized message from its
 * Message, or from an empty string when there is no inner exception.
 */
using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
	public class InvalidStaDaemonConfigFileException : NlsException
	{
		public InvalidStaDaemonConfigFileException(SystemException inner)
			: base(inner)
		{
		}

		public InvalidStaDaemonConfigFileException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
		
		protected override NlsMessage CreateNlsMessage(string key)
		{
			return new NlsMessage(key, new object[] { InnerException == null ? string.Empty : InnerException.Message });
		}
	}
}
