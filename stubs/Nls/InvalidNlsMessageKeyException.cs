// Stand-in for the message library of the measurement application.
using System;
using System.Runtime.Serialization;

namespace Agilent.B1500.Nls
{
    /// <summary>
    /// Thrown when a message key has no entry in the message catalog.
    /// </summary>
    [Serializable]
    public class InvalidNlsMessageKeyException : ApplicationException
    {
        public InvalidNlsMessageKeyException(string key)
            : base("No message is catalogued for the key " + key + ".")
        {
        }

        protected InvalidNlsMessageKeyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
