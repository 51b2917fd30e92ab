/*
 * Extends directory discovery with manual archive steps: the user gets a suggested path and
 * instructions, the UI requests path checks, and the coordinator gates proceeding or raises
 * alerts.
 */
namespace Agilent.B1500.StaDaemon
{
    using System;

    public interface IManualArchiveExpansionCoordinatorUI :
        IBackupDirectoryDiscoveryCoordinatorUI
    {
        event PathEventHandler NeedVerifyPath;
        event EventHandler NeedInstructions;

        void SetSuggestedPath (string path);
        void AllowUserToProceed(bool allow);
        void Alert (string suggestedPath, Exception e);
        void ShowInstructions(string instructionFormat);
        void ShowInspectionUI ();
   }
}
