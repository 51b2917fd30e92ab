/*
 * Serializable NlsException subtype with no state of its own; the serialization constructor leaves
 * restoring data to the base.
 */
using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
	[Serializable]
	public class FlexFoeException : NlsException
	{
		public FlexFoeException()
		{
		}

		public FlexFoeException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
