/*
 * Exception that carries a free-text information string into its localised message and keeps that
 * string across serialisation under a qualified key.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
    [Serializable]
    public class ApplicationLibraryUpdateException : NlsException
    {
        /// <summary>
        /// Never null after construction, because each public constructor replaces null with an
        /// empty string.
        /// </summary>
        string information;

        public ApplicationLibraryUpdateException(string information)
        {
            this.information = information != null ? information : String.Empty;
        }

        public ApplicationLibraryUpdateException(string information, SystemException e) : base(e)
        {
            this.information = information != null ? information : String.Empty;
        }

        public ApplicationLibraryUpdateException(string information, NlsException e) : base(e)
        {
            this.information = information != null ? information : String.Empty;
        }

        protected ApplicationLibraryUpdateException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads the value that GetObjectData stored under the same qualified key, so the two
            // key names must match.
            information = info.GetString(Qualify("information"));
        }

        public string Information
        {
            get
            {
                return information;
            }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(Qualify("information"), information);
        }

        protected override NlsMessage CreateNlsMessage(string key)
        {
            // The information string is the only argument given to the message built for the
            // requested key.
            return new NlsMessage(key, information);
        }
    }
}
