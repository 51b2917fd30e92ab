/*
 * UI contract for locating a backup directory: the UI raises events as the user picks a path,
 * starts or aborts inspection, confirms restoration and starts or aborts copying, while the
 * coordinator pushes progress and a file count and size back for confirmation.
 */
namespace Agilent.B1500.StaDaemon
{
    using System;

    public interface IBackupDirectoryDiscoveryCoordinatorUI
    {
        event PathEventHandler PathDetermined;
        event EventHandler NeedPerformInspection;
        event EventHandler InspectionAborted;
        event EventHandler NeedSelectBackupType;
        event EventHandler RestorationConfirmed;
        event EventHandler NeedPerformCopy;
        event EventHandler CopyAborted;

        IProgressListener ProgressListener { get; }

        void InitializeProgress();
        void Confirm(int numFiles, long size);
        void ShowCopyUI();
    }
}
