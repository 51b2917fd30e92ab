/*
 * Tests the backup wizard's coordinator as it writes a .xdb archive of a copied sample database
 * into a fresh target folder. Each test builds the coordinator on a UI, either the real step
 * collection or the BackupUI double, and drives it through that UI's events. The coordinator's
 * three end events record their outcome in shared fields and set one wait handle, which the tests
 * wait on for asynchronous runs and reset before starting a second run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Tar;
using Xunit;

namespace Agilent.B1500.StaDaemon.Tests
{
    /// <summary>
    /// The backup wizard's coordinator writing the .xdb archive, driven through the real
    /// step collection, or through BackupUI where a step would open a modal dialog.
    /// </summary>
    public class BackupTests : IDisposable
    {
        /// <summary>
        /// Dispose deletes this path's parent folder, so the copy lives in a folder of its own that
        /// is removed with it.
        /// </summary>
        readonly string database = TestTree.CopyOfSampleDatabase();
        readonly string target = TestTree.NewFolder();
        readonly ManualResetEvent ended = new ManualResetEvent(false);
        bool created;
        Exception error;
        Exception fatal;

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(database), true);
            Directory.Delete(target, true);
        }

        /// <summary>
        /// Every end event sets ended, so one WaitOne covers success, error and fatal error; the
        /// flag or exception it leaves tells which happened.
        /// </summary>
        XdbArchiveCreationCoordinator Coordinator(string databasePath, IXdbArchiveCreationCoordinatorUI gui)
        {
            XdbArchiveCreationCoordinator coordinator = new XdbArchiveCreationCoordinator(databasePath, gui);
            coordinator.ArchiveCreated += delegate { created = true; ended.Set(); };
            coordinator.ErrorOccured += delegate(object s, ExceptionEventArgs e) { error = e.Exception; ended.Set(); };
            coordinator.FatalErrorOccured += delegate(object s, ExceptionEventArgs e) { fatal = e.Exception; ended.Set(); };
            return coordinator;
        }

        /// <summary>
        /// Types the path, presses Next and activates the creation step, as the wizard does.
        /// </summary>
        static WizardStep Start(XdbArchiveCreationStepCollection steps, string archive)
        {
            // The path must be typed before Next, and the creation step must be activated
            // explicitly; the returned step is where Abort and Retry are later clicked.
            steps.FirstStep.Controls["pathTextBox"].Text = archive;
            steps.FirstStep.Next();
            steps.FirstStep.NextStep.Activate();
            return steps.FirstStep.NextStep;
        }

        static void Click(Control parent, string name)
        {
            // Finds the control at any depth and takes the first match; a missing name throws
            // IndexOutOfRangeException.
            Control button = parent.Controls.Find(name, true)[0];
            // OnClick is protected, so reflection is used to raise the button's Click handlers
            // without a shown form.
            button.GetType().GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void Backup_WritesTheDatabaseFolderAsOneTarUnderItsName()
        {
            string archive = Path.Combine(target, "b.xdb");
            XdbArchiveCreationStepCollection steps = new XdbArchiveCreationStepCollection();
            Coordinator(database, steps);
            Start(steps, archive);

            Assert.True(ended.WaitOne(10000));
            Assert.True(created);
            List<string> names = new List<string>();
            string infDat = null;
            using (TarInputStream tar = new TarInputStream(File.OpenRead(archive), Encoding.UTF8))
            {
                TarEntry entry;
                while ((entry = tar.GetNextEntry()) != null)
                {
                    names.Add(entry.Name);
                    if (entry.Name == "1/lib/ws1/inf.dat")
                    {
                        MemoryStream content = new MemoryStream();
                        tar.CopyEntryContents(content);
                        infDat = Encoding.ASCII.GetString(content.ToArray());
                    }
                }
            }
            // The 11 entries include directory entries, whose names end in a slash; the whole tree
            // sits under the root "1/".
            Assert.Equal(11, names.Count);
            Assert.Equal("1/", names[0]);
            foreach (string name in new string[] { "1/lib/", "1/lib/$273d30b6", "1/lib/.A.03.20", "1/lib/ws1/", "1/log/history.log" })
            {
                Assert.Contains(name, names);
            }
            // The entry's bytes, read as ASCII, must equal the file's text, so content is stored
            // unchanged.
            Assert.Equal(File.ReadAllText(Path.Combine(database, "lib/ws1/inf.dat")), infDat);
        }

        [Fact]
        public void Summary_ListsTheWorkspacesOfTheDatabase()
        {
            BackupUI gui = new BackupUI();
            Coordinator(database, gui);
            // The summary is asserted right after raising the event, so the coordinator fills it
            // in synchronously on this thread.
            gui.RaiseNeedShowDatabaseSummary();

            Assert.Equal(database, gui.SummaryPath);
            Assert.Equal(1, gui.Workspaces.Length);
            Assert.Equal("ws1", gui.Workspaces[0].Id);
            Assert.Equal("Sample Workspace", gui.Workspaces[0].Name);
            Assert.Equal("operator", gui.Workspaces[0].Creator);
            Assert.False(gui.Workspaces[0].IsPrivate);
        }

        [Fact]
        public void AbortDuringCreation_DeletesThePartialFile()
        {
            string archive = Path.Combine(target, "b.xdb");
            BackupUI gui = new BackupUI();
            gui.AbortAtProgress = 3;
            Coordinator(database, gui);
            gui.Begin(archive);

            // Polls for up to 500 × 20 ms = 10 s until Abort has been pressed and the partial file
            // is gone, since deletion may follow the abort.
            for (int i = 0; i < 500 && (!gui.AbortRaised || File.Exists(archive)); i++)
            {
                Thread.Sleep(20);
            }
            Assert.True(gui.AbortRaised);
            Assert.False(File.Exists(archive));
            Assert.False(created);
        }

        /// <summary>
        /// After the error the step keeps Abort and then Retry, which starts the creation again.
        /// </summary>
        [Fact]
        public void UnwritableTarget_IsAnError_ThenAbortAndRetrySucceed()
        {
            // The folder "missing" does not exist, so opening the archive fails with
            // DirectoryNotFoundException, wrapped in XdbArchiveCreationException.
            string archive = Path.Combine(target, "missing/b.xdb");
            XdbArchiveCreationStepCollection steps = new XdbArchiveCreationStepCollection();
            Coordinator(database, steps);
            WizardStep creationStep = Start(steps, archive);

            Assert.True(ended.WaitOne(10000));
            Assert.IsType<XdbArchiveCreationException>(error);
            Assert.IsType<DirectoryNotFoundException>(error.InnerException);
            Assert.False(created);

            // Reset so the next WaitOne waits for the retried run, not the earlier error.
            ended.Reset();
            // The folder is created before Retry, so the second run can write the file.
            Directory.CreateDirectory(Path.GetDirectoryName(archive));
            Click(creationStep, "abortButton");
            Click(creationStep, "retryButton");
            Assert.True(ended.WaitOne(10000));
            Assert.True(created);
            Assert.True(File.Exists(archive));
        }

        /// <summary>
        /// A folder without lib is no database: both the summary and the creation end fatally, and
        /// no archive is written.
        /// </summary>
        [Fact]
        public void FolderWithoutDatabase_IsFatal()
        {
            string archive = Path.Combine(target, "b.xdb");
            Directory.Delete(Path.Combine(database, "lib"), true);
            BackupUI gui = new BackupUI();
            Coordinator(database, gui);

            gui.RaiseNeedShowDatabaseSummary();
            // Asserted without waiting: the summary's fatal error is raised synchronously, and a
            // null Workspaces shows SetDatabaseSummary was never called.
            Assert.IsType<CorruptDatabaseException>(fatal);
            Assert.Null(gui.Workspaces);

            // Both are cleared so the assertions below reflect only the creation run.
            fatal = null;
            ended.Reset();
            gui.Begin(archive);
            Assert.True(ended.WaitOne(10000));
            Assert.IsType<CorruptDatabaseException>(fatal);
            Assert.Null(error);
            Assert.False(File.Exists(archive));
        }
    }

    /// <summary>
    /// Stands for the wizard steps: records the summary and presses Abort at a given progress.
    /// </summary>
    class BackupUI : IXdbArchiveCreationCoordinatorUI, IProgressListener
    {
        public event EventHandler NeedShowDatabaseSummary;
        public event PathEventHandler PathSelected;
        public event EventHandler NeedBeginCreation;
        public event EventHandler CreationAborted;
        public event EventHandler Aborted;
        public event EventHandler Retried;

        /// <summary>
        /// Stay null until the coordinator reports a summary.
        /// </summary>
        public string SummaryPath;
        public DatabaseInspector.WorkspaceInfo[] Workspaces;
        /// <summary>
        /// Abort is pressed only when SetProgress reports this exact progress value; the default -1
        /// matches only a reported -1.
        /// </summary>
        public int AbortAtProgress = -1;
        /// <summary>
        /// Volatile because the abort test's polling loop reads it repeatedly while SetProgress
        /// sets it.
        /// </summary>
        public volatile bool AbortRaised;

        public IProgressListener ProgressListener
        {
            // Returning itself routes the coordinator's progress reports to SetProgress below.
            get { return this; }
        }

        public void SetDatabaseSummary(string path, DatabaseInspector.WorkspaceInfo[] workspaces)
        {
            SummaryPath = path;
            Workspaces = workspaces;
        }

        public void RaiseNeedShowDatabaseSummary()
        {
            // Raised without a null check, so a coordinator must already be subscribed, as
            // Coordinator does.
            NeedShowDatabaseSummary(this, EventArgs.Empty);
        }

        public void Begin(string archive)
        {
            // The path is selected before creation is requested, so the coordinator has a target
            // when it begins.
            PathSelected(this, new PathEventArgs(archive));
            NeedBeginCreation(this, EventArgs.Empty);
        }

        public void SetProgress(int progress, int total)
        {
            if (progress == AbortAtProgress)
            {
                // The abort event fires before AbortRaised is set, so the polling test sees the
                // flag only after the coordinator has been told.
                CreationAborted(this, EventArgs.Empty);
                AbortRaised = true;
            }
        }

        /// <summary>
        /// The display calls are ignored; the tests only check the summary, progress-triggered
        /// abort and end events.
        /// </summary>
        public void SetTitle(string title) { }
        public void DescribeStatus(string status) { }
        public void EnableProgress(bool enable) { }
        public void EnableAbortRetry(bool enable) { }
        public void SetAborted(bool aborted) { }
    }
}
