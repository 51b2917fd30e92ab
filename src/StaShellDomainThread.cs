using System;
using System.IO;
using System.Threading;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Runs the shell program, the GUI side of the measurement application, in its own AppDomain.
    /// </summary>
    public class StaShellDomainThread : AppDomainThread
    {
        #region StaShellDomainThread/Ctor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <remarks>
        /// Executes the shell program in the ../Service directory
        /// with non-arguments in a STA thread.
        /// </remarks>
        public StaShellDomainThread()
            : this( null, null, null )
        {
        }

        /// <summary>
        /// Constructor with command line arguments in the form
        /// directory, executable, arguments of the executable.
        /// Missing entries take the default values.
        /// </summary>
        public StaShellDomainThread( string[] args )
            : this( ( args.Length > 0 ) ? args[0] : null,
                    ( args.Length > 1 ) ? args[1] : null,
                    ( args.Length > 2 ) ? CreateSubarray( args, 2 ) : null )
        {
        }

        /// <summary>
        /// Constructor with the shell directory (relative paths are supported),
        /// the name of the shell executable and the arguments to its entry point.
        /// </summary>
        public StaShellDomainThread( string directory,
                                     string executable,
                                     params string[] arguments )
            : base( CreateSetup( ( directory == null ) ? Default.Directory
                                                        : directory ),
                    ( executable == null ) ? Default.Executable
                                            : executable,
                    arguments )
        {
        }

        #region StaShellDomainThread/Ctor/Default
        /// <summary>
        /// Default values for arguments of constructor.
        /// </summary>
        public class Default
        {
            /// <summary>
            /// The name of the directory
            /// in which the shell excutable is located.
            /// </summary>
            public const string Directory = "../Service";
            /// <summary>
            /// The name of the shell executable.
            /// </summary>
            public const string Executable = "StaShell.exe";
        }
        #endregion
        #endregion

        #region StaShellDomainThread/AppDomainThread/overrides/matters
        /// <summary>
        /// Gets the apartment state of the thread.
        /// </summary>
        /// <value>STA</value>
        protected override ApartmentState ApartmentState
        {
            // The shell shows windows, so it runs on a single-threaded-apartment thread.
            get
            {
                return ApartmentState.STA;
            }
        }

        protected override Agilent.B1500.Nls.NlsException CreateInvocationException
            ( string path, string arguments, SystemException inner )
        {
            return new StaShellInvocationException( path, arguments, inner );
        }

        protected override Agilent.B1500.Nls.NlsException CreateInvocationException
            ( string path, string arguments, Agilent.B1500.Nls.NlsException inner )
        {
            return new StaShellInvocationException( path, arguments, inner );
        }
        #endregion

        #region private
        private static AppDomainSetup CreateSetup( string directory )
        {
            AppDomainSetup result = new AppDomainSetup();
            result.ApplicationBase = Path.GetFullPath( directory );
            result.ApplicationName = "SDA Shell";
            return result;
        }
        #endregion
    }
}
