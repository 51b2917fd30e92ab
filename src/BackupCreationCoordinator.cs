/*
 * Connects an archive-creation coordinator to the backup wizard's user interface. The constructor
 * resolves the target path, creates the archive coordinator with the UI's archive sub-interface,
 * and subscribes to its events. Those events turn into UI calls: archive creation completes the
 * wizard, and ordinary and fatal errors each go to their own UI method. Each error is written to
 * the log first when a log writer has been set.
 */
using System;
using System.IO;

namespace Agilent.B1500.StaDaemon
{
    public class BackupCreationCoordinator
    {
        string path;
        IBackupCreationCoordinatorUI gui;

        XdbArchiveCreationCoordinator xdbCreationCoord;

        LogWriter logWriter;

        public BackupCreationCoordinator(string path, IBackupCreationCoordinatorUI gui)
        {
            if (path == null || gui == null)
            {
                throw new ArgumentNullException();
            }
            if (path.Length == 0)
            {
                throw new ArgumentException();
            }

            // A relative path is resolved against the current directory at this moment, so later
            // changes of that directory don't move the target.
            this.path = Path.IsPathRooted(path) ? path : Path.GetFullPath(path);
            this.gui = gui;

            this.xdbCreationCoord = new XdbArchiveCreationCoordinator(this.path, gui.XdbArchiveCreationCoordinatorUI);
            this.xdbCreationCoord.ArchiveCreated += new EventHandler(xdbCreationCoord_ArchiveCreated);
            this.xdbCreationCoord.ErrorOccured += new ExceptionEventHandler(xdbCreationCoord_ErrorOccured);
            this.xdbCreationCoord.FatalErrorOccured += new ExceptionEventHandler(xdbCreationCoord_FatalErrorOccured);
        }

        public void SetLogWriter(StreamWriter logWriter)
        {
            // Passing null keeps any earlier writer; with no writer at all, WriteException does
            // nothing.
            if (logWriter != null)
            {
                this.logWriter = new LogWriter(logWriter);
            }
        }

        void xdbCreationCoord_ArchiveCreated(object sender, EventArgs e)
        {
            gui.Complete();
        }

        void xdbCreationCoord_ErrorOccured(object sender, ExceptionEventArgs args)
        {
            WriteException(args.Exception);

            gui.ShowError(args.Exception);
        }

        void xdbCreationCoord_FatalErrorOccured(object sender, ExceptionEventArgs args)
        {
            WriteException(args.Exception);

            gui.ShowFatalError(args.Exception);
        }

        void WriteException(Exception e)
        {
            if (logWriter != null)
            {
                logWriter.WriteException(e);
            }
        }
    }
}
