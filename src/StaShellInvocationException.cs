/*
 * Defines a serializable exception that hands an executable path, its arguments and a cause to
 * InvocationException, with one constructor per kind of cause and one for deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Represents the exception which is thrown
    /// when the shell executable exits abnormally.
    /// </summary>
    [Serializable]
    public class StaShellInvocationException : InvocationException
    {
        public StaShellInvocationException( string path,
                                            string arguments,
                                            SystemException inner )
            : base( path, arguments, inner )
        {
        }

        public StaShellInvocationException( string path,
                                            string arguments,
                                            Agilent.B1500.Nls.NlsException inner )
            : base( path, arguments, inner )
        {
        }

        /// <summary>
        /// Binary deserialization needs this signature on a Serializable exception to rebuild it
        /// from the stored state.
        /// </summary>
        public StaShellInvocationException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }
    }
}
