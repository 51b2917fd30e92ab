// Stand-in for the database layout library of the measurement application: its errors.
using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;

namespace Agilent.B1500.Renovation
{
    /// <summary>
    /// An inf.dat file that cannot be read or is not in its format.
    /// </summary>
    [Serializable]
    public class InfDatFileException : NlsException
    {
        readonly string path;

        public InfDatFileException(string path, SystemException inner)
            : base(inner)
        {
            this.path = path;
        }

        protected InfDatFileException(SerializationInfo info, StreamingContext context)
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
            return new NlsMessage(key, path);
        }
    }

    /// <summary>
    /// A database path that is not a valid folder path.
    /// </summary>
    [Serializable]
    public class IOPathException : NlsException
    {
        readonly string path;

        public IOPathException(string path, SystemException inner)
            : base(inner)
        {
            this.path = path;
        }

        protected IOPathException(SerializationInfo info, StreamingContext context)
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
            return new NlsMessage(key, path);
        }
    }
}
