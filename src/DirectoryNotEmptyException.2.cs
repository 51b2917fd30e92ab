using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Raised when the copy destination already holds any file or folder.
    /// </summary>
    [Serializable]
    public class DirectoryNotEmptyException : NlsException
    {
        public DirectoryNotEmptyException()                                                             : base()
        {
        }
        protected DirectoryNotEmptyException(SerializationInfo info, StreamingContext context)          : base(info, context)
        {
        }
    }
} // Agilent.B1500.StaDaemon
