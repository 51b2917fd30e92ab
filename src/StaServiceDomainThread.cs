using System;
using System.IO;
using System.Threading;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Summary description for StaServiceDomainThread
    /// </summary>
    public class StaServiceDomainThread : AppDomainThread
    {
        #region StaServiceDomainThread/Ctor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <remarks>
        /// Executes StaPrg.exe in the ../Service directory
        /// with non-arguments in a MTA thread.
        /// </remarks>
        public StaServiceDomainThread()
            : this( null, null, null )
        {
        }
        
        /// <summary>
        /// Constructor with command line arguments.
        /// </summary>
        /// <param name="args">
        /// The arguments to the main method of
        /// the service executable in the directory.
        /// </param>
        /// <remarks>
        /// Executes StaPrg.exe in the ../Service directory
        /// with the specified arguments in a MTA thread.
        /// The executable and arguments are grapped from
        /// the specified args.
        /// </remarks>
        public StaServiceDomainThread( string[] args )
            : this( ( args.Length > 0 ) ? args[0] : null,
                    ( args.Length > 1 ) ? args[1] : null,
                    ( args.Length > 2 ) ? CreateSubarray( args, 2 ) : null )
        {
        }

        /// <summary>
        /// Constructor with the service directory,
        /// the name of the service executable,
        /// and the arguments to the entry point
        /// of the application.
        /// </summary>
        /// <param name="directory">
        /// The directory which contains the service
        /// executable.
        /// Relative paths are supported.
        /// </param>
        /// <param name="executable">
        /// The file name of the service executable.
        /// </param>
        /// <param name="arguments">
        /// The command line arguments
        /// to the entry point of
        /// the application which is
        /// defined in the file.
        /// </param>
        /// <remarks>
        /// Executes the executable in a MTA thread.
        /// If any file by the specified name in the
        /// specified directory is not found, it throws
        /// an exception of <c>System.IO.FileNotFoundException</c>
        /// when entering the thread.
        /// </remarks>
        public StaServiceDomainThread( string directory,
                                       string executable,
                                       params string[] arguments )
            : base( CreateSetup( ( directory == null ) ? Default.Directory
                                                        : directory ),
                    ( executable == null ) ? Default.Executable
                                            : executable,
                    arguments )
        {
        }
        
        #region StaServiceDomainThread/Ctor/Default
        /// <summary>
        /// Default values for arguments of constructor.
        /// </summary>
        public class Default
        {
            /// <summary>
            /// The name of the directory
            /// in which the service excutable is located.
            /// </summary>
            public const string Directory = "../Service";
            /// <summary>
            /// The name of the service executable.
            /// </summary>
            public const string Executable = "StaPrg.exe";
        }
        #endregion
        #endregion

        #region StaServiceDomainThread/AppDomainThread/overrides/matters
        /// <summary>
        /// Gets the apartment state of the thread.
        /// </summary>
        /// <value>MTA</value>
        protected override ApartmentState ApartmentState
        {
            // The service executable runs on a multithreaded-apartment thread.
            get
            {
                return ApartmentState.MTA;
            }
        }
        
        /// <summary>
        /// Failures of the service executable are reported as StaServiceInvocationException,
        /// whether the cause is a system exception or an Nls exception. This keeps callers to one
        /// exception type.
        /// </summary>
        protected override Agilent.B1500.Nls.NlsException CreateInvocationException
            ( string path, string arguments, SystemException inner )
        {
            return new StaServiceInvocationException( path, arguments, inner );
        }

        protected override Agilent.B1500.Nls.NlsException CreateInvocationException
            ( string path, string arguments, Agilent.B1500.Nls.NlsException inner )
        {
            return new StaServiceInvocationException( path, arguments, inner );
        }
        #endregion
        
        #region private
        /// <summary>
        /// Factory of AppDomainSetup.
        /// </summary>
        /// <param name="directory">
        /// The service directory which contains the service executable.
        /// </param>
        /// <returns>
        /// The AppDomainSetup which contains the path to the service
        /// which is specified by the argument.
        /// </returns>
        private static AppDomainSetup CreateSetup( string directory )
        {
            // The domain's application base is the absolute form of the directory, resolved
            // against the current directory when this is called. For example, ../Service run from
            // C:\X\Bin becomes C:\X\Service.
            AppDomainSetup result = new AppDomainSetup();
            result.ApplicationBase = Path.GetFullPath( directory );
            // Every service domain built here gets the same name.
            result.ApplicationName = "SDA Service";
            return result;
        }
        #endregion
    }
}
