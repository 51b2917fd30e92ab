/*
 * Carries one reason string, stored as empty when null, which is the only argument sent with the
 * key into the localized message; it is written and read back under a qualified name when
 * serialized.
 */
using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;


namespace Agilent.B1500.StaDaemon
{
	[Serializable()]
	public class LibRcvFailureException : NlsException
	{
		private string reason;

		public LibRcvFailureException(string reason)
		{
			this.reason = (reason == null ? string.Empty : reason);
		}

		public LibRcvFailureException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Reads the value GetObjectData wrote, under the same qualified key.
			this.reason = info.GetString(Qualify("reason"));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(Qualify("reason"), this.reason);
		}

		protected override NlsMessage CreateNlsMessage(string key)
		{
			return new NlsMessage(key, new object[]{this.reason});
		}
	}
}
