/*
 * Adds no state of its own. It passes the invoked path, its arguments and the failing system
 * exception to InvocationException, and deserializes through the base constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.B1500.StaDaemon
{
	/// <summary>
	/// Summary description for LibRcvInvocationException.
	/// </summary>
    [Serializable]
    public class LibRcvInvocationException : InvocationException
	{
        public LibRcvInvocationException(string path, string arguments, SystemException inner)
            : base(path, arguments, inner)
		{
		}

        public LibRcvInvocationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
		}
	}
}
