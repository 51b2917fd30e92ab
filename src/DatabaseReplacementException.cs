/*
 * An NLS exception that carries a source and a destination path and passes them, in that order, as
 * the two arguments of its localized message. Null paths become empty strings, and both values
 * travel through serialization under qualified names.
 */
using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;
using Agilent.B1500.Renovation;


namespace Agilent.B1500.StaDaemon
{
	/// <summary>
	/// Summary description for DatabaseReplacementException.
	/// </summary>
	[Serializable]
	public class DatabaseReplacementException : NlsException
	{
		private string source;
		private string destination;

		public DatabaseReplacementException(string source, string destination) : base()
		{
			this.source = (source != null)? source : String.Empty;
			this.destination = (destination != null)? destination : String.Empty;
		}

		public DatabaseReplacementException(string source, string destination, SystemException e) : base(e)
		{
			this.source = (source != null)? source : String.Empty;
			this.destination = (destination != null)? destination : String.Empty;
		}

		public DatabaseReplacementException(string source, NlsException e) : base(e)
		{
			this.source = (source != null)? source : String.Empty;
			// This overload takes no destination, so it is stored as an empty string.
			this.destination = String.Empty;
		}

		/// <summary>
		/// Reads the keys GetObjectData writes; the two must use the same Qualify names or
		/// deserialization fails.
		/// </summary>
		protected DatabaseReplacementException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			source = info.GetString(Qualify("source"));
			destination = info.GetString(Qualify("destination"));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);

			info.AddValue(Qualify("source"), source);
			info.AddValue(Qualify("destination"), destination);
		}

		/// <summary>
		/// The message arguments are always source and then destination, so a message's text must
		/// expect them in that order.
		/// </summary>
		protected override NlsMessage CreateNlsMessage(string key)
		{
			return new NlsMessage(key, new object[] { source, destination });
		}
	}
}
