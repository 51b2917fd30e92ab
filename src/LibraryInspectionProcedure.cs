using System;
using System.IO;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Checks that the library of a database can be loaded: the function module list tool reads
    /// it with /VERIFY, changing nothing, and throws when it cannot.
    /// </summary>
    public class LibraryInspectionProcedure : StaSetupProcedure
    {
        public LibraryInspectionProcedure( string depot )
            : base( depot )
        {
        }

        protected override string GetAssemblyName()
        {
            return FunctionModuleListUpdateProcedure.Assembly;
        }

        protected override System.AppDomainSetup CreateAppDomainSetup()
        {
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = Path.GetFullPath( StaDirectories.Service );
            setup.ApplicationName = "Library Inspection";
            return setup;
        }

        protected override string[] GetArguments()
        {
            return new string[] { GetDirPathArgument(), "/VERIFY" };
        }
    }
}
