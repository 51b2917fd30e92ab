using System;
using System.Runtime.Serialization;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Represents the exception which is thrown
    /// when the EasyEXPERT service executable exits
    /// abnormally.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Usually the exception is wrapped in
    /// <c>System.Reflection.TargetInvocationException</c>,
    /// because the service executable is invoked by
    /// <c>AppDomain.ExecuteAssembly</c>.
    /// To confirm if it is really the case,
    /// call <c>Exception.GetBaseException</c>.
    /// </para>
    /// </remarks>
    [Serializable]
    public class StaServiceInvocationException : InvocationException
    {
       /// <summary>
        /// Initializes a new instance of the class
        /// <c>StaServiceInvocationException</c> class
        /// with the specified path of the service executable,
        /// arguments and supplemental exception.
        /// </summary>
        /// <param name="path">
        /// The path of the service executable
        /// which caused this exception.
        /// </param>
        /// <param name="arguments">
        /// The arguments which were passed to the executable.
        /// </param>
        /// <param name="inner">
        /// The exception that is the cause of the this exception.
        /// </param>
        public StaServiceInvocationException( string path,
                                        string arguments,
                                        SystemException inner )
            : base( path, arguments, inner )
        {
        }

        /// <summary>
        /// Initializes a new instance of the class
        /// <c>StaServiceInvocationException</c> class
        /// with the specified path of the service executable,
        /// arguments and supplemental exception.
        /// </summary>
        /// <param name="path">
        /// The path of the service executable
        /// which caused this exception.
        /// </param>
        /// <param name="arguments">
        /// The arguments which were passed to the executable.
        /// </param>
        /// <param name="inner">
        /// The exception that is the cause of the this exception.
        /// </param>
        public StaServiceInvocationException( string path,
                                        string arguments,
                                        Agilent.B1500.Nls.NlsException inner )
            : base( path, arguments, inner )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <c>StaServiceInvocationException</c>
        /// class with serialized data.
        /// </summary>
        /// <param name="info">
        /// The object that holds the serialized object data.
        /// </param>
        /// <param name="context">
        /// The contextual information about the source or destination.
        /// </param>
        public StaServiceInvocationException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }
    }
}
