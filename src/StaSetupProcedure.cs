/*
 * Runs a setup executable inside a fresh AppDomain. Each subclass supplies the assembly name, the
 * AppDomainSetup (its folder and name) and the arguments. Execute runs it on the calling thread;
 * Thread runs it on a new thread and waits. Either way an exception from the executable is caught,
 * the domain is unloaded, and the exception is rethrown to the caller.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Policy;
using System.Threading;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Summary description for StaSetupProcedure
    /// </summary>
    public abstract class StaSetupProcedure
    {
        private readonly string depot;
        /// <summary>
        /// Carries a failure from ExecuteAssembly back to Execute or Thread; it is one field per
        /// instance, shared by every run on that instance.
        /// </summary>
        private Exception runtimeException;
        
        protected StaSetupProcedure( string depot )
        {
            if ( depot == null )
            {
                throw new ArgumentNullException();
            }
            this.depot = depot;
            this.runtimeException = null;
        }

        protected abstract string GetAssemblyName();
        protected abstract AppDomainSetup CreateAppDomainSetup();
        protected abstract string[] GetArguments();
        
        public void Execute()
        {
            // Clearing first keeps a failure from an earlier run on this instance from being
            // rethrown.
            ClearRuntimeException();
            ExecuteAssembly();
            ThrowRuntimeException();
        }

        public void Thread()
        {
            ClearRuntimeException();
            // Join blocks until the entry point returns, and exceptions are caught inside
            // ExecuteAssembly, so none escapes on the worker thread.
            System.Threading.Thread thread = new System.Threading.Thread( new ThreadStart( ExecuteAssembly ) );
            thread.Start();
            thread.Join();
            ThrowRuntimeException();
        }

        /// <summary>
        /// Example: depot "D:\Agilent\EasyEXPERT\1" gives "/DIRPATH:D:\Agilent\EasyEXPERT\1".
        /// </summary>
        protected string GetDirPathArgument()
        {
            StringBuilder buffer = new StringBuilder();
            buffer.Append( "/DIRPATH:" );
            buffer.Append( depot );
            return buffer.ToString();
        }

        private void ExecuteAssembly()
        {
            AppDomainSetup setup = CreateAppDomainSetup();
            // The current domain's evidence is passed both when creating the domain and when
            // running the assembly.
            Evidence evidence = AppDomain.CurrentDomain.Evidence;
            AppDomain domain = AppDomain.CreateDomain( setup.ApplicationName,
                                                       evidence,
                                                       setup );
            try
            {
                // The executable must sit in the setup's ApplicationBase, e.g. <full path of
                // ..\DbMigration>\DbMigr.exe for migration.
                domain.ExecuteAssembly( Path.Combine( setup.ApplicationBase, GetAssemblyName() ),
                                        evidence,
                                        GetArguments() );
            }
            catch ( Exception ex )
            {
                // Any exception, including a failure to load the file, is stored rather than
                // thrown so that the finally block unloads the domain first.
                SetRuntimeException( ex );
            }
            finally
            {
                // The domain is unloaded on success and on failure, freeing the assemblies it
                // loaded.
                AppDomain.Unload( domain );
            }
        }

        private void ClearRuntimeException()
        {
            runtimeException = null;
        }
    
        private void ThrowRuntimeException()
        {
            if ( runtimeException != null )
            {
                throw runtimeException;
            }
        }
        
        private void SetRuntimeException( Exception e )
        {
            runtimeException = e;
        }
   }

    /// <summary>
    /// Runs DbMigr.exe from the migration folder; "force" adds the "/F" switch.
    /// </summary>
    public class MigrationProcedure : StaSetupProcedure
    {
        public const string Mnemonic = "MIG";
        public const string Assembly = "DbMigr.exe";
        
        private readonly bool force;
        
        public MigrationProcedure( string depot )
            : this( depot, false )
        {
        }
        
        public MigrationProcedure( string depot, bool force )
            : base( depot )
        {
            this.force = force;
        }

        protected override string GetAssemblyName()
        {
            return Assembly;
        }
        
        protected override System.AppDomainSetup CreateAppDomainSetup()
        {
            AppDomainSetup setup = new AppDomainSetup();
            // GetFullPath resolves "..\DbMigration" against the current directory when the setup
            // is created.
            setup.ApplicationBase = Path.GetFullPath( StaDirectories.Migration );
            setup.ApplicationName = "EasyEXPERT Database Migration";
            return setup;
        }

        /// <summary>
        /// Example: force true gives { "/DIRPATH:&lt;depot&gt;", "/F" }; false gives only the first
        /// entry.
        /// </summary>
        protected override string[] GetArguments()
        {
            if ( force )
            {
                return new string[] { GetDirPathArgument(), "/F" };
            }
            else
            {
                return new string[] { GetDirPathArgument() };
            }
        }
    }
    
    /// <summary>
    /// Runs StaUpd.exe from the service folder with only the "/DIRPATH:" argument.
    /// </summary>
    public class FunctionModuleListUpdateProcedure : StaSetupProcedure
    {
        public readonly static string Assembly = "StaUpd.exe";

        public const string Mnemonic = "UPD";

        public FunctionModuleListUpdateProcedure( string depot )
            : base( depot )
        {
        }

        protected override string GetAssemblyName()
        {
            return Assembly;
        }
        
        protected override System.AppDomainSetup CreateAppDomainSetup()
        {
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = Path.GetFullPath( StaDirectories.Service );
            setup.ApplicationName = "Internal Function List Update";
            return setup;
        }

        protected override string[] GetArguments()
        {
            return new string[] { GetDirPathArgument() };
        }
    }

    /// <summary>
    /// Runs AppSetup.exe from the service folder, passing the depot and the application-tests
    /// folder.
    /// </summary>
    public class ApplicationTestSetupProcedure : StaSetupProcedure
    {
        public const string Assembly = "AppSetup.exe";

        public const string Mnemonic = "APP";

        public ApplicationTestSetupProcedure( string depot )
            : base( depot )
        {
        }

        protected override string GetAssemblyName()
        {
            return Assembly;
        }
        
        protected override System.AppDomainSetup CreateAppDomainSetup()
        {
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = Path.GetFullPath( StaDirectories.Service );
            setup.ApplicationName = "Internal Function List Update";
            return setup;
        }

        protected override string[] GetArguments()
        {
            return new string[]{ GetDirPathArgument(),
                                 GetListArgument() };
        }
        
        /// <summary>
        /// The folder is passed relative, unresolved, e.g. "/D:..\Application Tests" on Windows.
        /// </summary>
        private string GetListArgument()
        {
            StringBuilder buffer = new StringBuilder();
            buffer.Append( "/D:" );
            buffer.Append( StaDirectories.ApplicationTests );
            return buffer.ToString();
        }
    }
}
