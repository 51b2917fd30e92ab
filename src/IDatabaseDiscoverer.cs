/*
 * Contract for finding a database: it raises Discovered with a path or error events, and counts
 * files.
 */
namespace Agilent.B1500.StaDaemon
{
    using System;

    public interface IDatabaseDiscoverer
    {
        event EventHandler NeedSelectBackupType;
        event PathEventHandler Discovered;
        event ExceptionEventHandler ErrorOccured;
        event ExceptionEventHandler FatalErrorOccured;

        int GetNumberOfFiles();
    }
}
