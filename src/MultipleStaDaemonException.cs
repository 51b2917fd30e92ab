/*
 * Localized exception with no data of its own; the serialization constructor restores it through
 * the base NlsException.
 */
using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;


namespace Agilent.B1500.StaDaemon
{
    [Serializable()]
	public class MultipleStaDaemonException : NlsException
	{
		public MultipleStaDaemonException()
		{
		}

		public MultipleStaDaemonException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
