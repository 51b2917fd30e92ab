/*
 * Localized exception carrying a reason text. PollModelProcess.ExitEventArgs.AssertNoError throws
 * it with the trimmed error output of the poll process.
 */
using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;


namespace Agilent.B1500.StaDaemon
{
	[Serializable()]
	public class PollModelFailureException : NlsException
	{
		private string reason;

		public PollModelFailureException(string reason)
		{
			this.reason = (reason == null ? string.Empty : reason);
		}

		public PollModelFailureException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// This key must match the one written in GetObjectData.
			this.reason = info.GetString(Qualify("reason"));
		}

		public string Reason
		{
			get
			{
				return this.reason;
			}
		}

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(Qualify("reason"), this.reason); 
        }

        protected override NlsMessage CreateNlsMessage(string key)
        {
            // Reason is the only message argument, at position 0.
            return new NlsMessage(key, new object[]{this.Reason});
        }
	}
}
