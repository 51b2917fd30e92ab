using System;
using System.Collections;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Tar;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Writes the database folder into one uncompressed tar archive. Entry names use '/' and start
    /// with the database folder's own name, e.g. "1/", "1/lib/", "1/lib/fmc.lst", folders included.
    /// </summary>
    public class XdbArchiveCreationCoordinator
    {
        /// <summary>
        /// The creation runs on a thread-pool thread through BeginInvoke so the wizard's UI thread
        /// is not blocked; EndInvoke is never called, so failures are reported through the events.
        /// </summary>
        private delegate void CreateArchiveDelegate();

        public event EventHandler ArchiveCreated;
        public event ExceptionEventHandler ErrorOccured;
        public event ExceptionEventHandler FatalErrorOccured;

        private IXdbArchiveCreationCoordinatorUI gui;

        private string databasePath;
        private string archivePath;

        /// <summary>
        /// Set by Abort on the UI thread and polled by the worker between entries, so a creation
        /// stops after the current file. running tells the abort handler whether the worker still
        /// holds the file open; both are changed under lock (this).
        /// </summary>
        private volatile bool aborted;
        private bool running;

        public XdbArchiveCreationCoordinator(string databasePath, IXdbArchiveCreationCoordinatorUI gui)
        {
            this.gui = gui;

            this.gui.NeedShowDatabaseSummary += new EventHandler(gui_NeedShowDatabaseSummary);
            this.gui.PathSelected += new PathEventHandler(gui_PathSelected);
            this.gui.NeedBeginCreation += new EventHandler(gui_NeedBeginCreation);
            this.gui.CreationAborted += new EventHandler(gui_CreationAborted);

            this.databasePath = databasePath;
            this.archivePath = String.Empty;

            this.aborted = false;
            this.running = false;

            // Every event gets an empty handler so it can be raised without a null check.
            this.ArchiveCreated += new EventHandler(Fallback);
            this.ErrorOccured += new ExceptionEventHandler(Fallback);
            this.FatalErrorOccured += new ExceptionEventHandler(Fallback);
        }

        /// <summary>
        /// Raised by the summary button, so this runs on the UI thread that owns the dialog. A
        /// folder that is no readable database (no lib gives the revision Unknown, which
        /// GetWorkspaceInfo refuses) is a fatal error.
        /// </summary>
        private void gui_NeedShowDatabaseSummary(object sender, EventArgs e)
        {
            DatabaseInspector.WorkspaceInfo[] workspaces;
            try
            {
                workspaces = new DatabaseInspector(databasePath).GetWorkspaceInfo();
            }
            catch (DatabaseInspectionException ex)
            {
                FatalErrorOccured(this, new ExceptionEventArgs(ex));
                return;
            }
            catch (NotSupportedException)
            {
                FatalErrorOccured(this, new ExceptionEventArgs(new CorruptDatabaseException(databasePath, "No database of a supported revision was found.")));
                return;
            }

            gui.SetDatabaseSummary(databasePath, workspaces);
        }

        private void gui_PathSelected(object sender, PathEventArgs e)
        {
            archivePath = e.Path;
        }

        private void gui_NeedBeginCreation(object sender, EventArgs e)
        {
            lock (this)
            {
                aborted = false;
                running = true;
            }

            CreateArchiveDelegate cad = new CreateArchiveDelegate(CreateArchive);
            cad.BeginInvoke(null, null);
        }

        /// <summary>
        /// A running worker deletes the partial file itself once it has closed it; otherwise (after
        /// an error) it is deleted here.
        /// </summary>
        private void gui_CreationAborted(object sender, EventArgs e)
        {
            lock (this)
            {
                aborted = true;
                if (!running)
                {
                    DeleteArchive();
                }
            }

            gui.ProgressListener.SetTitle("Backup file creation aborted.");
        }

        /// <summary>
        /// Runs on a worker thread. A database that fails the inspection is fatal; a lack of space
        /// or an I/O error is an error, after which the Abort button stays for Abort and Retry.
        /// </summary>
        private void CreateArchive()
        {
            Stream output = null;
            try
            {
                gui.ProgressListener.SetTitle("Creating the backup file " + archivePath + "...");
                gui.ProgressListener.EnableProgress(true);
                gui.ProgressListener.EnableAbortRetry(true);

                ArrayList entries = ListDatabaseEntries();
                VerifyFreeSpace(entries);

                output = File.Create(archivePath);
                if (WriteArchive(output, entries))
                {
                    gui.ProgressListener.SetTitle("The backup file has been created.");
                    gui.ProgressListener.EnableAbortRetry(false);

                    ArchiveCreated(this, EventArgs.Empty);
                }
            }
            catch (CorruptDatabaseException ex)
            {
                FatalErrorOccured(this, new ExceptionEventArgs(ex));
            }
            catch (InsufficientDiskSpaceException ex)
            {
                FireErrorOccured(ex);
            }
            catch (IOException ex)
            {
                FireErrorOccured(new XdbArchiveCreationException(archivePath, ex));
            }
            catch (UnauthorizedAccessException ex)
            {
                FireErrorOccured(new XdbArchiveCreationException(archivePath, ex));
            }
            finally
            {
                lock (this)
                {
                    if (output != null)
                    {
                        output.Close();
                    }
                    running = false;
                    if (aborted)
                    {
                        DeleteArchive();
                    }
                }
            }
        }

        private void FireErrorOccured(Exception ex)
        {
            gui.ProgressListener.SetTitle("The backup file could not be created.");
            ErrorOccured(this, new ExceptionEventArgs(ex));
        }

        /// <summary>
        /// Lists the database folder depth first, each folder before its content, and has
        /// DatabaseEntryInspector judge it as a restore would. A folder it rejects or that cannot be
        /// read is a corrupt database.
        /// </summary>
        private ArrayList ListDatabaseEntries()
        {
            ArrayList entries = new ArrayList();
            DatabaseEntryInspector inspector = new DatabaseEntryInspector();
            try
            {
                AddEntries(databasePath, entries);
                foreach (string entry in entries)
                {
                    inspector.Inspect(entry);
                }
                inspector.VerifySucceeded();
            }
            catch (NlsException ex)
            {
                throw new CorruptDatabaseException(databasePath, ex);
            }
            catch (SystemException ex)
            {
                throw new CorruptDatabaseException(databasePath, ex);
            }
            return entries;
        }

        private static void AddEntries(string directory, ArrayList entries)
        {
            entries.Add(directory);
            entries.AddRange(Directory.GetFiles(directory));
            foreach (string subdirectory in Directory.GetDirectories(directory))
            {
                AddEntries(subdirectory, entries);
            }
        }

        /// <summary>
        /// The archive needs a 512-byte header per entry and each file's data in whole 512-byte
        /// blocks, on the drive of the archive.
        /// </summary>
        private void VerifyFreeSpace(ArrayList entries)
        {
            ulong required = 0;
            foreach (string entry in entries)
            {
                required += 512;
                if (File.Exists(entry))
                {
                    required += ((ulong) new FileInfo(entry).Length + 511) / 512 * 512;
                }
            }

            string drive = Path.GetPathRoot(archivePath);
            ulong space = (ulong) new DriveInfo(drive).AvailableFreeSpace;
            if (space < required)
            {
                throw new InsufficientDiskSpaceException(drive, space, required);
            }
        }

        /// <summary>
        /// Returns false when aborted; the caller then closes and deletes the partial file.
        /// </summary>
        private bool WriteArchive(Stream output, ArrayList entries)
        {
            TarOutputStream tar = new TarOutputStream(output, Encoding.UTF8);
            byte[] buffer = new byte[65536];

            for (int i = 0; i < entries.Count; i++)
            {
                if (aborted)
                {
                    return false;
                }

                string path = (string) entries[i];
                TarEntry entry = TarEntry.CreateEntryFromFile(path);
                entry.Name = GetEntryName(path, entry.IsDirectory);
                gui.ProgressListener.DescribeStatus(entry.Name);

                tar.PutNextEntry(entry);
                if (!entry.IsDirectory)
                {
                    using (FileStream input = File.OpenRead(path))
                    {
                        int count;
                        while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            tar.Write(buffer, 0, count);
                        }
                    }
                }
                tar.CloseEntry();

                gui.ProgressListener.SetProgress(i + 1, entries.Count);
            }

            tar.Close();
            return true;
        }

        /// <summary>
        /// E.g. database "D:\db\1" gives "1/" for itself and "1/lib/fmc.lst" for "D:\db\1\lib\fmc.lst".
        /// </summary>
        private string GetEntryName(string path, bool isDirectory)
        {
            string name = Path.GetFileName(databasePath)
                + path.Substring(databasePath.Length).Replace(Path.DirectorySeparatorChar, '/');
            return isDirectory ? name + "/" : name;
        }

        private void DeleteArchive()
        {
            if (File.Exists(archivePath))
            {
                File.Delete(archivePath);
            }
        }

        private static void Fallback(object sender, EventArgs e)
        {
        }

        private static void Fallback(object sender, ExceptionEventArgs e)
        {
        }
    }
}
