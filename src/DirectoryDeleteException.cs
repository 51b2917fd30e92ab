/*
 * Exception types that carry a folder path into a localized message and keep that path across
 * serialization. The aborted variant adds nothing but its type.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
    [Serializable]
    public class DirectoryDeletionException : NlsException
    {
        private string path;

        public DirectoryDeletionException(string path)                                                                                         : base()
        {
            // A null path is stored as an empty string so the message argument built from it is
            // not null.
            this.path = path != null ? path : string.Empty;
        }
        public DirectoryDeletionException(string path, SystemException e)                                                                       : base(e)
        {
            this.path = path != null ? path : string.Empty;
        }
        public DirectoryDeletionException(string path, NlsException e)                                                                          : base(e)
        {
            this.path = path != null ? path : string.Empty;
        }
        protected DirectoryDeletionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            // Reads the path under the same Qualify key that GetObjectData writes; the two must
            // stay in step.
            path = info.GetString(Qualify("path"));
        }

        public string Path
        {
            get { return path; }
        }

        public override void GetObjectData( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context )
        {
            base.GetObjectData( info, context );
            info.AddValue( Qualify("path"), path );
        }

        /// <summary>
        /// The path is the message's only argument.
        /// </summary>
        protected override NlsMessage CreateNlsMessage(string key)
        {
            return new NlsMessage(key, new object[1] { path });
        }

    }

    [Serializable]
    public class DirectoryDeletionAbortedException : DirectoryDeletionException
    {
        /// <summary>
        /// Built from a path alone, with no inner exception.
        /// </summary>
        public DirectoryDeletionAbortedException(string path)                                                                                   : base( path )
        {
        }
        protected DirectoryDeletionAbortedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
} // Agilent.B1500.StaDaemon
