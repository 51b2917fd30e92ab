/*
 * UI contract for creating an XDB backup: the UI asks for a database summary and reports the
 * target path, start or abort, while the coordinator supplies workspaces and progress.
 */
namespace Agilent.B1500.StaDaemon
{
    using System;

    public interface IXdbArchiveCreationCoordinatorUI
    {
        event EventHandler NeedShowDatabaseSummary;
        event PathEventHandler PathSelected;
        event EventHandler NeedBeginCreation;
        event EventHandler CreationAborted;

        IProgressListener ProgressListener { get; }

        void SetDatabaseSummary(
            string path,
            DatabaseInspector.WorkspaceInfo [] workspaces);
    }
}
