/*
 * Exceptions for a failed program launch that carry the program path and argument string alongside
 * the inner error. The abstract base stores both as empty strings rather than null. It writes them
 * into serialization data under keys built by Qualify and reads them back with the same keys. It
 * also passes path, arguments and the inner message into its NLS message. The Flex subclass only
 * forwards its constructors.
 */
using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
	[Serializable]
	public abstract class InvocationException : NlsException
	{
		private string path;
		private string arguments;

		protected InvocationException(string path, string arguments, SystemException inner) : base(inner)
		{
			// Null becomes empty, so Path, Arguments and the message text never hold null from
			// these constructors.
			this.path = path == null ? String.Empty : path;
			this.arguments = arguments == null ? String.Empty : arguments;
		}

		protected InvocationException(string path, string arguments, NlsException inner) : base(inner)
		{
			this.path = path == null ? String.Empty : path;
			this.arguments = arguments == null ? String.Empty : arguments;
		}

		protected InvocationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// These keys must match the ones written in GetObjectData, or restoring fails.
			this.path = info.GetString(Qualify("path"));
			this.arguments = info.GetString(Qualify("arguments"));
		}

		public string Path {
			get { return this.path; }
		}

		public string Arguments {
			get { return this.arguments; }
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(Qualify("path"), this.path);
			info.AddValue(Qualify("arguments"), this.arguments);
		}

		protected override NlsMessage CreateNlsMessage(string key)
		{
			// With no inner exception, the last message argument is empty rather than null.
			return new NlsMessage(
				key,
				this.path,
				this.arguments, 
				this.InnerException == null ? 
					String.Empty : this.InnerException.Message
			);
		}
	}

	[Serializable]
	public class FlexInvocationException : InvocationException
	{
		public FlexInvocationException(string path, string arguments, SystemException inner) : base(path, arguments, inner)
		{
			// Do nothing.
		}

		public FlexInvocationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Do nothing.
		}
	}
}
