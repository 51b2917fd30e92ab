/*
 * UI contract for backup creation: it signals closing, shows completion or errors, and exposes the
 * XDB archive creation sub-UI.
 */
namespace Agilent.B1500.StaDaemon
{
    using System;

    public interface IBackupCreationCoordinatorUI
    {
        event EventHandler Closed;

        void Complete();
        void ShowError(Exception e);
        void ShowFatalError(Exception e);
        IXdbArchiveCreationCoordinatorUI XdbArchiveCreationCoordinatorUI { get; }
    }
}
