/*
 * UI contract for restoring from an XDB file: the UI reports the chosen path, requests or aborts
 * inspection and expansion, or goes back to type selection, while the coordinator confirms the
 * size and resets progress.
 */
namespace Agilent.B1500.StaDaemon
{
    using System;

    public interface IXdbArchiveExpansionCoordinatorUI
    {
        event PathEventHandler PathSelected;
        event EventHandler NeedPerformInspection;
        event EventHandler InspectionAborted;
        event EventHandler NeedSelectBackupType;
        event EventHandler NeedPerformExpansion;
        event EventHandler ExpansionAborted;

        IProgressListener ProgressListener { get; }

        void Confirm (int numFiles, long size);
        void InitializeProgress();
    }
}
