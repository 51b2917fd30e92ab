/*
 * Lists the two backup kinds, Xdb and Folder, and declares the handler signature for choosing one.
 */
namespace Agilent.B1500.StaDaemon
{
    public enum BackupType
    {
        Xdb,
        Folder
    }

    public delegate void BackupTypeSelectionEventHandler(object sender, BackupTypeSelectionEventArgs e);
}
