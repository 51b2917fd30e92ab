// Stand-in for the message library of the measurement application: an exception whose text and
// message id come from the message catalog (see NlsMessage).
using System;
using System.Runtime.Serialization;

namespace Agilent.B1500.Nls
{
    /// <summary>
    /// Base of every exception with a catalogued message. The message key is the exception's type
    /// name; subclasses override CreateNlsMessage to pass their arguments.
    /// </summary>
    [Serializable]
    public class NlsException : Exception
    {
        public NlsException()
        {
        }

        public NlsException(SystemException inner)
            : base(null, inner)
        {
        }

        public NlsException(NlsException inner)
            : base(null, inner)
        {
        }

        protected NlsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public NlsMessage NlsMessage
        {
            get { return CreateNlsMessage(GetType().Name); }
        }

        public override string Message
        {
            get { return NlsMessage.Value; }
        }

        /// <summary>
        /// Names a serialized value after the exception's type, so values of other exceptions in the
        /// same stream are not confused with it.
        /// </summary>
        protected string Qualify(string name)
        {
            return GetType().FullName + "." + name;
        }

        protected virtual NlsMessage CreateNlsMessage(string key)
        {
            return new NlsMessage(key);
        }
    }
}
