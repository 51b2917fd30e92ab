/*
 * Localized exception that carries two strings, selected and expected, through serialization and
 * into its message arguments.
 */
using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;


namespace Agilent.B1500.StaDaemon
{
    [Serializable()]
	public class OutOfDatabaseDriveException : NlsException
	{
        private string selected;
        private string expected;

        public OutOfDatabaseDriveException(string selected, string expected)
		{
            // Null becomes empty, so GetObjectData and the message arguments always have strings
            // to work with.
            this.selected = (selected != null ? selected : string.Empty);
            this.expected = (expected != null ? expected : string.Empty);
		}

        protected OutOfDatabaseDriveException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads the same qualified keys that GetObjectData writes; renaming a key on only one
            // side breaks round-tripping.
            this.selected = info.GetString(this.Qualify("selected"));
            this.expected = info.GetString(this.Qualify("expected"));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(this.Qualify("selected"), this.selected);
            info.AddValue(this.Qualify("expected"), this.expected);
        }

        protected override NlsMessage CreateNlsMessage(string key)
        {
            // selected is message argument 0 and expected is argument 1, for the text looked up by
            // key.
            return new NlsMessage(key, new object[] { this.selected, this.expected });
        }
	}
}
