namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Wizard step that requests the inspection of a backup folder when shown. It works as the
    /// step that inspects a backup file, and only its texts differ.
    /// </summary>
    public class BackupDirectoryInspectionStep : XdbArchiveInspectionStep
    {
        public BackupDirectoryInspectionStep()
        {
            this.Name = "BackupDirectoryInspectionStep";
            this.Subtitle = "Inspecting the content of the specified backup folder. Please wait...";
            this.Title = "Backup Folder Inspection";
        }
    }
}
