using System;
using System.IO;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Checks that a database suits this revision of the measurement application: the migration
    /// tool judges it with /VERIFY, migrating nothing, and throws when it does not.
    /// </summary>
    public class DatabaseCompatibilityInspectionProcedure : StaSetupProcedure
    {
        public DatabaseCompatibilityInspectionProcedure( string depot )
            : base( depot )
        {
        }

        protected override string GetAssemblyName()
        {
            return MigrationProcedure.Assembly;
        }

        protected override System.AppDomainSetup CreateAppDomainSetup()
        {
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = Path.GetFullPath( StaDirectories.Migration );
            setup.ApplicationName = "Database Compatibility Inspection";
            return setup;
        }

        protected override string[] GetArguments()
        {
            return new string[] { GetDirPathArgument(), "/VERIFY" };
        }
    }
}
