/*
 * UI contract for replacing the database: the coordinator asks the user to confirm deleting the
 * old database and updating the application library, and the UI answers through choice events plus
 * deletion abort and retry events, with status and progress shown along the way.
 */
namespace Agilent.B1500.StaDaemon
{
    using System;

    public interface IDatabaseReplacementCoordinatorUI
    {
        event EventHandler NeedPerformReplacement;
        event ChoiceEventHandler OldDatabaseDeletionChoosen;
        event EventHandler NeedDeleteDatabase;
        event EventHandler DatabaseDeletionAborted;
        event EventHandler DatabaseDeletionRetried;
        event ChoiceEventHandler ApplicationLibraryUpdateChoosen;
        event EventHandler NeedUpdateApplicationLibrary;

        void ConfirmNeedOldDatabaseDeletion();
        void ConfirmNeedApplicationLibraryUpdate(bool databaseDeleted);

        IProgressListener ProgressListener { get; }

        void DescribeStatus(string status);
    }
}
