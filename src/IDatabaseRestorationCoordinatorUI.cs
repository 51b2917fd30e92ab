/*
 * Top-level UI contract for restoring a database: it shows the backup type selection and
 * replacement screens, reports completion and errors, and hands out one sub-UI per restore source
 * (XDB, zip, bkf and directory) plus the replacement sub-UI.
 */
namespace Agilent.B1500.StaDaemon
{
    using System;

    public interface IDatabaseRestorationCoordinatorUI
    {
        event EventHandler Closed;
        event BackupTypeSelectionEventHandler TypeSelected;

        void ShowTypeSelectionUI();
        void ShowDatabaseReplacementUI();
        void Complete();
        void ShowError(Exception e);
        void ShowFatalError(Exception e);

        IXdbArchiveExpansionCoordinatorUI XdbExpansionUI { get; }
        IManualArchiveExpansionCoordinatorUI ZipExpansionUI { get; }
        IManualArchiveExpansionCoordinatorUI BkfExpansionUI { get; }
        IBackupDirectoryDiscoveryCoordinatorUI DirectoryDiscoveryUI { get; }
        IDatabaseReplacementCoordinatorUI DatabaseReplacementCoordinatorUI { get; }
    }
}
