/*
 * Reports an unsupported database version. It keeps the version string, carries it through
 * serialization under a qualified key, and passes it as the single argument of the localized
 * message.
 */
using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
	[Serializable]
	public class DatabaseVersionNotSupportedException : NlsException
	{
		private string version;

		public DatabaseVersionNotSupportedException(string version)
		{
			// A null version is stored as an empty string, so the message and serialization never
			// see null.
			this.version = (version == null)? string.Empty: version;
		}

		protected DatabaseVersionNotSupportedException(
			SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// The key must match the one written in GetObjectData.
			this.version = info.GetString(base.Qualify("version"));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(base.Qualify("version"), this.version);
		}

		protected override NlsMessage CreateNlsMessage(string key)
		{
			return new NlsMessage(key, new object[]{version});
		}
	}
}
