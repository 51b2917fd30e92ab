/*
 * Command-line entry that runs setup programs. args[0] is the working directory, and each later
 * "mig", "upd" or "app" runs the matching StaSetupProcedure, in the order given. The database path
 * comes from the daemon config, or a default for desktop or built-in when it is empty. Any failure
 * is written to stderr and appended to StaSetup.err in the temp folder, then rethrown.
 */
using System;
using System.IO;
using System.Resources;
using System.Security.Principal;
using Microsoft.Win32;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Summary description for StaSetup
    /// </summary>
    public class StaSetup
    {
        private static void Main( string[] args )
        {
            if ( args.Length == 0 )
            {
                // With no arguments, only the usage text is printed.
                WriteUsage( Console.Error );
                return;
            }

            // When Evade returns true, Main ends without running any procedure.
            if ( KB899153Evasion.Evade( args ) )
            {
                return;
            }
            
            try
            {
                // Setting the current directory first makes the ".." paths in StaDirectories
                // resolve from the given folder.
                Environment.CurrentDirectory = Path.GetFullPath( args[ 0 ] );
                StaDaemonConfig config = SecureStaDaemonConfig();

                string depot = config.Path;
                if ( depot == string.Empty )
                {
                    // An empty configured path selects the mode's default database folder.
                    depot = config.IsDesktop() ? StaDirectories.DefaultDesktopDatabase
                                               : StaDirectories.DatabaseOnB1500;
                }
                
                // Index 0, the working directory, is matched as well; any argument that matches no
                // mnemonic yields null and is skipped.
                for ( int i = 0 ; i < args.Length ; ++ i )
                {
                    StaSetupProcedure procedure = CreateProcedure( depot, args[ i ] );
                    if ( procedure != null )
                    {
                        procedure.Execute();
                    }
                }
            }
            catch ( Exception ex )
            {
                Console.Error.WriteLine( ex );

                // The second argument true appends, so errors from earlier runs are kept.
                using ( StreamWriter errorFile
                            = new StreamWriter( Path.Combine( Path.GetTempPath(),
                                                              "StaSetup.err" ),
                                                true ) )
                {
                    errorFile.WriteLine( ex );
                }
                throw ex;                                                              
            }
        }
        
        private static StaDaemonConfig SecureStaDaemonConfig()
        {
            StaDaemonConfig result;
            // The config is read inside a KB899153Evasion scope with a five-second span that ends
            // when the using block disposes it.
            using ( new KB899153Evasion( TimeSpan.FromSeconds( 5 ) ) )
            {
                result = new StaDaemonConfig();
            }
            return result;
        }

        private static StaSetupProcedure CreateProcedure( string depot, string mnemonic )
        {
            // Upper-casing makes matching case-insensitive, e.g. "upd" becomes "UPD" and selects
            // FunctionModuleListUpdateProcedure.
            mnemonic = mnemonic.ToUpper();
            
            if ( mnemonic == MigrationProcedure.Mnemonic )
            {
                return new MigrationProcedure( depot );
            }
            if ( mnemonic == FunctionModuleListUpdateProcedure.Mnemonic )
            {
                return new FunctionModuleListUpdateProcedure( depot );
            }
            if ( mnemonic == ApplicationTestSetupProcedure.Mnemonic )
            {
                return new ApplicationTestSetupProcedure( depot );
            }
            
            return null;
        }

        private static void WriteUsage( TextWriter writer )
        {
            writer.WriteLine( "usage: StaSetup.exe <working directory> [mig] [upd] [app]" );
            writer.WriteLine( "options:" );
            writer.WriteLine( "    mig: run ../DbMigration/DbMigr.exe" );
            writer.WriteLine( "    upd: run ../Service/StaUpd.exe" );
            writer.WriteLine( "    app: run ../Service/AppSetup.exe" );
        }
    }
}
