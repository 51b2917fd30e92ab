// Stand-in for the probe of the instrument I/O libraries (a device library). There is no bus
// here: the setting STA_VISA_INTERFACES (environment variable, comma-separated interface names
// such as "GPIB0,GPIB1") tells which interfaces are installed; unset or empty means that the I/O
// libraries are not installed.
using System;
using System.Collections;

namespace Agilent.B1500.InterOpModels.IOLibrariesSuite
{
    public class IOLibrariesProbeFactory
    {
        public const string Setting = "STA_VISA_INTERFACES";

        public static IOLibrariesProbe Create()
        {
            return new IOLibrariesProbe(Environment.GetEnvironmentVariable(Setting));
        }
    }

    public class IOLibrariesProbe
    {
        readonly ArrayList interfaceNames = new ArrayList();

        internal IOLibrariesProbe(string setting)
        {
            if (setting == null)
                return;
            foreach (string name in setting.Split(','))
                if (name.Trim().Length > 0)
                    interfaceNames.Add(name.Trim());
        }

        public bool TestInstallation()
        {
            return interfaceNames.Count > 0;
        }

        public ICollection QueryInterfaceVisaNames()
        {
            return interfaceNames;
        }
    }
}
