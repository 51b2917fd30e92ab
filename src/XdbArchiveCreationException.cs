using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Represents an I/O error while writing an XDB archive; the system error is the inner
    /// exception, so the report shows its text below this message.
    /// </summary>
    [Serializable]
    public class XdbArchiveCreationException : NlsException
    {
        private string path;

        public XdbArchiveCreationException(string path, SystemException e)
            : base(e)
        {
            this.path = path;
        }

        protected XdbArchiveCreationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            path = info.GetString(Qualify("path"));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(Qualify("path"), path);
        }

        protected override NlsMessage CreateNlsMessage(string key)
        {
            // The archive path is the only message argument, at index 0.
            return new NlsMessage(key, new object[] { path });
        }
    }
}
