/*
 * Exception that carries a content string into its localised message and keeps it across
 * serialisation.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
    [Serializable]
    public class BackupContentNotFoundException : NlsException
    {
        string content;

        public BackupContentNotFoundException(string content) : base()
        {
            // Null becomes an empty string, so GetObjectData and CreateNlsMessage never see null.
            this.content = content != null ? content : String.Empty;
        }

        protected BackupContentNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            content = info.GetString(Qualify("content"));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Stored under the same qualified key that the serialisation constructor reads back.
            info.AddValue(Qualify("content"), content);
        }

        protected override NlsMessage CreateNlsMessage(string key)
        {
            return new NlsMessage(key, content);
        }
    }
}
