using System;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Represents the shell option of the desktop variant.
    /// </summary>
    public class StaShellOptionCoordinator
    {
        /// <summary>
        /// Builds the argument array for a shell-domain thread: directory, then executable. The
        /// shell takes no options of its own.
        /// </summary>
        public string[] CreateArgumentList()
        {
            return new string[] { StaShellDomainThread.Default.Directory,
                                  StaShellDomainThread.Default.Executable };
        }
    }
}
