using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Agilent.B1500.StaDaemon.Tests
{
    /// <summary>
    /// Option › Database › Move, committed on the setup form and carried out by
    /// DepotLocationSetupCoordinator and DirectoryMoveCoordinator with the real count, copy and
    /// delete and the sharing script stand-ins of out/Daemon.
    /// </summary>
    public class MoveTests : IDisposable
    {
        readonly string source = TestTree.CopyOfSampleDatabase();
        readonly string target = TestTree.NewFolder();
        readonly string currentDirectory = Environment.CurrentDirectory;
        readonly DepotLocation depot;
        readonly SetupUI ui = new SetupUI();
        Exception failure;
        bool modified;

        public MoveTests()
        {
            // DirectoryCopy runs its scripts by name, and Mono looks for them in the current folder.
            Environment.CurrentDirectory = TestTree.Daemon;
            // The move's dialog is touched from its workers only through Invoke; Mono checks it.
            Control.CheckForIllegalCrossThreadCalls = true;
            depot = new DepotLocation(source);
            DepotLocationSetupCoordinator coordinator = new DepotLocationSetupCoordinator(depot, ui);
            coordinator.Modified += delegate { modified = true; };
            coordinator.Failed += delegate(object sender, ExceptionEventArgs args) { failure = args.Exception; };
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = currentDirectory;
            Control.CheckForIllegalCrossThreadCalls = false;
            Directory.Delete(Path.GetDirectoryName(source), true);
            Directory.Delete(target, true);
        }

        /// <summary>
        /// Commits the target on the setup form and answers each confirmation of the move.
        /// </summary>
        void Move(DialogResult answer)
        {
            ui.Path = target;
            using (new Confirmer(answer))
                ui.Commit();
        }

        [Fact]
        public void MoveCopiesLibAndLogSavesThePathAndDeletesTheOldCopy()
        {
            Move(DialogResult.OK);
            Assert.Null(failure);
            Assert.True(modified);
            Assert.True(ui.Hidden);
            Assert.Equal(target, depot.Path);
            Assert.True(File.Exists(Path.Combine(target, "lib/ws1/inf.dat")));
            Assert.True(File.Exists(Path.Combine(target, "log/history.log")));
            Assert.False(Directory.Exists(Path.Combine(source, "lib")));
            Assert.False(Directory.Exists(Path.Combine(source, "log")));
        }

        [Fact]
        public void DecliningTheDeletionKeepsTheOldCopyAndTheNewPath()
        {
            Move(DialogResult.Cancel);
            Assert.Null(failure);
            Assert.Equal(target, depot.Path);
            Assert.True(File.Exists(Path.Combine(target, "lib/fmc.lst")));
            Assert.True(File.Exists(Path.Combine(source, "lib/fmc.lst")));
        }

        [Fact]
        public void ANonEmptyTargetFailsWithDirectoryNotEmptyAndKeepsThePath()
        {
            File.WriteAllText(Path.Combine(target, "other.txt"), "other");
            Move(DialogResult.OK);
            Assert.IsType<DirectoryNotEmptyException>(failure);
            Assert.True(ui.Hidden);
            Assert.False(modified);
            Assert.Equal(source, depot.Path);
            Assert.False(Directory.Exists(Path.Combine(target, "lib")));
            Assert.True(File.Exists(Path.Combine(source, "lib/fmc.lst")));
        }

        [Fact]
        public void ADatabaseWithoutLogIsNotMovedAndFailsWithDepotNotFound()
        {
            Directory.Delete(Path.Combine(source, "log"), true);
            Move(DialogResult.OK);
            Assert.IsType<DepotNotFoundException>(failure);
            Assert.Equal(source, depot.Path);
            Assert.Empty(Directory.GetFileSystemEntries(target));
        }

        [Fact]
        public void TheFormTheMoveWasStartedFromIsEnabledAfterIt()
        {
            // Mono enables the forms that a modal dialog disabled only when the dialog is closed;
            // a disabled form cannot be shown as a dialog again.
            Form form = new Form();
            form.Shown += delegate { Move(DialogResult.OK); form.Hide(); };
            form.ShowDialog();
            Assert.Equal(target, depot.Path);
            Assert.True(form.Enabled);
        }

        /// <summary>
        /// The setup form as the coordinator sees it: Commit is the OK button.
        /// </summary>
        class SetupUI : IDepotLocationSetupUI
        {
            string path;
            public bool Hidden;
            public event EventHandler Loaded;
            public event EventHandler Committed;
            public event EventHandler Canceled;

            public string Path
            {
                get { return path; }
                set { path = value; }
            }

            public DialogResult ShowDialog()
            {
                return DialogResult.OK;
            }

            public void HideDialog()
            {
                Hidden = true;
            }

            public void Commit()
            {
                Committed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gives each message box that shows up (Mono draws them as forms) the answer.
        /// </summary>
        class Confirmer : IDisposable
        {
            readonly DialogResult answer;
            readonly Thread thread;
            volatile bool stop;

            public Confirmer(DialogResult answer)
            {
                this.answer = answer;
                thread = new Thread(Run);
                thread.Start();
            }

            public void Dispose()
            {
                stop = true;
                thread.Join();
            }

            void Run()
            {
                while (!stop)
                {
                    Thread.Sleep(50);
                    try
                    {
                        foreach (Form form in Application.OpenForms)
                        {
                            if (form.GetType().Name == "MessageBoxForm" && form.IsHandleCreated)
                            {
                                Form box = form;
                                box.Invoke((MethodInvoker)delegate { box.DialogResult = answer; });
                            }
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // The forms changed while they were listed, or the box has just closed.
                    }
                }
            }
        }
    }
}
