/*
 * Tests the daemon end to end. Each window test builds a StaDaemon, either directly or through the
 * private Main, on a fresh STA thread started by Run. It then polls with Until, clicks controls
 * through BeginInvoke and reads private fields by reflection. A background thread started in the
 * constructor answers every message box with the current answer and records "caption|text" in
 * boxes for later asserts. Dispose closes a window that is still running, stops that thread,
 * restores the current folder and environment variables, and deletes the database copy and the
 * scratch folder. The remaining tests drive coordinators, processes and forms without a window.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.CSharp;
using Xunit;

namespace Agilent.B1500.StaDaemon.Tests
{
    /// <summary>
    /// The daemon built as Main builds it, its window run on a UI thread of its
    /// own from out/Daemon with the stand-ins of out/Service; each message box is recorded as
    /// "caption|text" and answered.
    /// </summary>
    public class DaemonTests : IDisposable
    {
        /// <summary>
        /// Predicate that Until polls every 50 ms until it returns true.
        /// </summary>
        delegate bool Condition();
        /// <summary>
        /// Reaches private static members such as Main, GetArgs, the two mutex fields and
        /// StaDaemonConfig's file path.
        /// </summary>
        const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;
        /// <summary>
        /// Environment variables that tests set; Dispose clears them so no value leaks into the
        /// next test.
        /// </summary>
        const string Visa = "STA_VISA_INTERFACES", Instrument = "STA_INSTRUMENT";
        readonly string currentDirectory = Environment.CurrentDirectory;
        /// <summary>
        /// The copy sits in a parent folder of its own, which Dispose deletes, so each test gets an
        /// untouched database.
        /// </summary>
        readonly string database = TestTree.CopyOfSampleDatabase();
        readonly string scratch = TestTree.NewFolder();
        /// <summary>
        /// Synchronized because the answerer thread adds to it while the test thread reads it.
        /// </summary>
        readonly ArrayList boxes = ArrayList.Synchronized(new ArrayList());
        /// <summary>
        /// Read by the answerer thread when a box appears, so a test sets it before the action that
        /// shows the box; the default No declines.
        /// </summary>
        DialogResult answer = DialogResult.No;
        volatile bool stop;
        volatile StaDaemon daemon;
        /// <summary>
        /// Exception thrown on the UI thread; Run and Ended assert that it is null.
        /// </summary>
        Exception failure;
        Thread ui;

        public DaemonTests()
        {
            // Relative paths resolve against this folder, for example the "../Service" folder
            // expected in the service argument list.
            Environment.CurrentDirectory = TestTree.Daemon;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", scratch); // Where Preference.xml goes.
            // A background thread does not keep the test process alive; it loops until Dispose
            // sets stop.
            Thread answerer = new Thread(Answer);
            answerer.IsBackground = true;
            answerer.Start();
        }

        public void Dispose()
        {
            try
            {
                // Tests that already ended the window, or never started one, skip Close.
                if (ui != null && ui.IsAlive)
                    Close();
            }
            finally
            {
                // Set in finally so the answerer stops even when Close's assertions fail.
                stop = true;
            }
            Environment.CurrentDirectory = currentDirectory;
            foreach (string name in new string[] { "XDG_CONFIG_HOME", Visa, Instrument })
                Environment.SetEnvironmentVariable(name, null);
            Directory.Delete(Path.GetDirectoryName(database), true);
            Directory.Delete(scratch, true);
        }

        [Fact]
        public void BuiltInStartRunsFlexRefusesASecondDaemonAndFileExitStopsFlex()
        {
            // RunBuiltIn returns only once the flex process exists.
            RunBuiltIn(database);
            int flex = Flex().Id;
            Assert.False(Gone(flex));
            // The running daemon holds the singleton mutex that Run installed, so a second daemon
            // in the same process is refused.
            Assert.Throws<MultipleStaDaemonException>(delegate { new StaDaemon(new string[0], new string[0], new string[0]); });
            // The exit menu closes the window; Ended joins the UI thread, after which the flex
            // process must have exited.
            Click(daemon.Form, "menuExit");
            Ended();
            Assert.True(Gone(flex));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DesktopStartForcesExecutionModeAndEnablesMoveForACompleteDatabase(bool withLog)
        {
            // A database without its log folder counts as incomplete, so the Move menu item must
            // stay disabled (checked at the end).
            if (!withLog)
                Directory.Delete(Path.Combine(database, "log"), true);
            // Makes GPIB0 the only interface the daemon finds.
            Environment.SetEnvironmentVariable(Visa, "GPIB0");
            StaDaemonConfig config = Config();
            // Config() saves no execution mode, so loading the window opens the GPIB dialog.
            Run(delegate { daemon = new StaDaemon(config); });
            Form dialog = daemon.Form.GpibConfigurationForm;
            Until(delegate { return dialog.Visible; }, "execution mode forced");
            // Cancelling still has to let loading finish, which the next wait checks.
            Click(dialog, "buttonCancel");
            // Mono enables the window again only when the dialog ends with a dialog result, and
            // marshals calls to it (InvokeRequired) only once Load has returned.
            Until(delegate { return !dialog.Visible && daemon.Form.Enabled && daemon.Form.InvokeRequired; }, "load ended");
            // The menu item is enabled exactly when the log folder was kept.
            Assert.Equal(withLog, ((MenuItem) Get(daemon.Form, "menuDepotLocation")).Enabled);
        }

        [Fact]
        public void DeveloperModeArgumentsReachFlexServiceAndShell()
        {
            // Each list starts with a folder and a program, then its arguments; "--SHELL" shows
            // that markers match regardless of case.
            string[][] lists = GetArgs("--flex", TestTree.Daemon, "FlexStub.exe", "x y", "--service", TestTree.Service,
                "StaPrg.exe", "/dirpath:" + database, "--SHELL", TestTree.Service, "StaShell.exe", "a");
            Run(delegate { daemon = new StaDaemon(lists[0], lists[1], lists[2]); });
            Until(delegate { return Flex() != null; }, "flex started");
            // The argument containing a space comes out quoted and followed by a space.
            Assert.Equal("\"x y\" ", Flex().StartInfo.Arguments);
            // The recorded service and shell arguments leave out the folder and the program.
            Assert.Equal(new string[] { "/dirpath:" + database }, Arguments("service"));
            Assert.Equal(new string[] { "a" }, Arguments("shell"));
        }

        [Theory]
        [InlineData("--flex a b --shell c", "a b||c")]
        [InlineData("--FLEX a --service s --flex b", "a b|s|")]
        [InlineData("", "||")]
        public void GetArgsSplitsTheListsAfterTheirMarkers(string args, string lists)
        {
            // Empty entries are dropped, so "" gives no arguments and three empty lists. A
            // repeated marker appends to its list: "--FLEX a --service s --flex b" yields "a
            // b|s|".
            string[][] split = GetArgs(args.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            Assert.Equal(lists, string.Join(" ", split[0]) + "|" + string.Join(" ", split[1]) + "|" + string.Join(" ", split[2]));
        }

        [Fact]
        public void AWordBeforeTheFirstMarkerShowsTheUsageBox()
        {
            // Main runs on the UI thread and leaves daemon null, so Run waits until the thread
            // ends after the usage box has been answered.
            Run(delegate { typeof(StaDaemon).GetMethod("Main", Static).Invoke(null, new object[] { new string[] { "word", "--flex" } }); });
            Ended();
            Assert.StartsWith("SDA daemon option usage:|Options:", (string) boxes[0]);
        }

        [Fact]
        public void StartButtonRecoversTheDatabaseRunsServiceAndShellAndRestartsFlex()
        {
            // Without lib the daemon offers recovery; answering Yes accepts it, and that prompt is
            // the first box recorded.
            Directory.Delete(Path.Combine(database, "lib"), true);
            answer = DialogResult.Yes;
            RunBuiltIn(database);
            StartAndWaitForFlex();
            Assert.Contains("Database Recovery Utility", (string) boxes[0]);
            Assert.True(Directory.Exists(Path.Combine(database, "lib")));
            Assert.Equal(new string[] { "/dirpath:" + database }, Arguments("service"));
            // The shell is started with no arguments.
            Assert.Empty(Arguments("shell"));
        }

        [Fact]
        public void DeclinedRecoveryLeavesTheDatabaseAndAFailedOneThrows()
        {
            string lib = Path.Combine(database, "lib");
            Directory.Delete(lib, true);
            // With the default answer No the recovery is declined and lib stays missing.
            new LibRcvProcess(database).Start();
            Assert.False(Directory.Exists(lib));
            // A file named lib makes the accepted recovery fail with message 1010, which names
            // LibRcv.err in the temporary folder; the test deletes that file afterwards.
            File.WriteAllText(lib, "");
            answer = DialogResult.Yes;
            LibRcvFailureException e = Assert.Throws<LibRcvFailureException>(delegate { new LibRcvProcess(database).Start(); });
            Assert.Equal(1010, e.NlsMessage.Id);
            Assert.Equal("The database check failed. Refer to LibRcv.err in temporary directory.", e.Message);
            File.Delete(Path.Combine(Path.GetTempPath(), "LibRcv.err"));
        }

        [Theory]
        [InlineData(true, "/gpib:GPIB0::17", "/model:M1")]
        [InlineData(false, "offline", "/model:B1505A")]
        public void DesktopStartButtonGivesTheServiceTheModelAndCloses(bool online, string line, string model)
        {
            Environment.SetEnvironmentVariable(Visa, "GPIB0");
            // Names model M1 at GPIB0 address 17. The online case expects /model:M1 from there,
            // and the offline case expects the configured B1505A.
            Environment.SetEnvironmentVariable(Instrument, "GPIB0 17 M1");
            StaDaemonConfig config = Configured(online);
            Run(delegate { daemon = new StaDaemon(config); });
            Click(daemon.Form, "buttonStaOperation");
            Ended();
            Assert.Equal(new string[] { "/dirpath:" + database, line, model }, Arguments("service"));
            Assert.Empty(Arguments("shell"));
            // A successful start shows no message box.
            Assert.Empty(boxes);
        }

        [Theory]
        [InlineData(LineState.Online)]
        [InlineData(LineState.Offline)]
        public void ExecutionModeIsSavedToTheConfigFile(LineState state)
        {
            // Two interfaces, so GPIB1 can be chosen in the dialog.
            Environment.SetEnvironmentVariable(Visa, "GPIB0,GPIB1");
            // Saves the state opposite to the one chosen later, so the final check proves that the
            // dialog wrote a change.
            StaDaemonConfig config = Configured(state == LineState.Offline);
            Run(delegate { daemon = new StaDaemon(config); });
            GpibConfigurationForm dialog = daemon.Form.GpibConfigurationForm;
            Click(daemon.Form, "menuGpibConfiguration");
            // The coordinators fill the dialog when it loads.
            Until(delegate { return dialog.Visible && ((IModelInfoSetupUI) dialog).ModelName == "B1505A"; }, "execution mode shown");
            // The dialog's controls belong to the UI thread, so they are changed through Invoke.
            dialog.Invoke(new MethodInvoker(delegate
            {
                IGpibConfigurationSetupUI gpib = dialog;
                ((IStaServiceOptionSetupUI) dialog).LineState = state;
                gpib.InterfaceName = "GPIB1";
                gpib.DeviceAddress = 5;
                ((IModelInfoSetupUI) dialog).ModelName = "4156C";
            }));
            Click(dialog, "buttonOK");
            Until(delegate { return !dialog.Visible && daemon.Form.Enabled; }, "dialog closed");
            // Mono's message loop can miss the end of a window closed at once after a modal dialog.
            Thread.Sleep(300);
            // A new instance reads the file again, so the assertion sees what was saved, not
            // values held in memory.
            config = new StaDaemonConfig();
            Assert.Equal(state + " GPIB1 5 4156C", config.LineState + " " + config.InterfaceName + " " + config.DeviceAddress + " " + config.ModelName);
        }

        [Fact]
        public void AutoStartIsRecordedAndStartsTheNextDaemonAtOnce()
        {
            RunBuiltIn(database);
            // Clicking the menu item saves AutoStart to Preference.xml under XDG_CONFIG_HOME,
            // which is the scratch folder.
            Click(daemon.Form, "menuAutoStart");
            Close();
            Assert.Contains("<AutoStart>true</AutoStart>",
                File.ReadAllText(Directory.GetFiles(scratch, "Preference.xml", SearchOption.AllDirectories)[0]));
            // With lib removed and auto start on, the next daemon starts at load, so the recovery
            // box appears without any click.
            Directory.Delete(Path.Combine(database, "lib"), true);
            RunBuiltIn(database);
            Until(delegate { return boxes.Count > 0 && daemon.Form.Visible; }, "started at load");
            Assert.Contains("Database Recovery Utility", (string) boxes[0]);
        }

        [Fact]
        public void FlexRaidKillsFlexShowsTheErrorAndCloses()
        {
            // FlexProcess watches only for a flex program not named FlexStub.exe; the foe is a copy
            // of the runtime under the watched name, kept waiting on its input by FlexStub.
            File.Copy(Path.Combine(TestTree.Daemon, "FlexStub.exe"), Path.Combine(scratch, "FlexPrg.exe"));
            // Flex is run from scratch as FlexPrg.exe, a name the daemon watches.
            Run(delegate { daemon = new StaDaemon(new string[] { scratch, "FlexPrg.exe" }, new string[0], new string[0]); });
            Until(delegate { return Flex() != null; }, "flex started");
            int flex = Flex().Id;
            string foe = Path.Combine(scratch, FlexProcess.Foe.ConnectionExpert);
            File.Copy(Process.GetCurrentProcess().MainModule.FileName, foe);
            ProcessStartInfo info = new ProcessStartInfo(foe, Path.Combine(TestTree.Daemon, "FlexStub.exe"));
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            // Once the watched program runs, the daemon is expected to kill flex, show error 1003
            // and close. The raid process is killed in finally so it never outlives the test.
            using (Process raid = Process.Start(info))
                try
                {
                    Ended();
                }
                finally
                {
                    raid.Kill();
                }
            Assert.True(Gone(flex));
            Assert.StartsWith("Message ID: 1003|", (string) boxes[0]);
        }

        [Fact]
        public void ClosingTheWindowStopsTheModelPoll()
        {
            // Online with an interface present, pressing start polls the instrument model before
            // the service runs.
            Environment.SetEnvironmentVariable(Visa, "GPIB0");
            StaDaemonConfig config = Configured(true);
            Run(delegate { daemon = new StaDaemon(config); });
            Click(daemon.Form, "buttonStaOperation");
            // The window awaits the poll once it has started.
            Until(delegate { return ((Button) Get(daemon.Form, "buttonStaOperation")).Text == "Cancel"; }, "model poll started");
            // Takes the poll process id before Close, so the test can check afterwards that
            // closing the window ended it.
            int poll = ((Process) Get(Get(daemon, "modelFix"), "process")).Id;
            Close();
            Assert.True(Gone(poll));
        }

        [Fact]
        public void AServiceFailureIsShownWithItsCatalogTextAndMessageId()
        {
            // A database path that does not exist makes the service fail. The box shows message
            // 1005 and the full service command line.
            string missing = Path.Combine(scratch, "none");
            RunBuiltIn(missing);
            StartAndWaitForFlex();
            Assert.StartsWith("Message ID: 1005|Message ID: 1005" + Environment.NewLine + "The service cannot be run: "
                + Path.Combine(TestTree.Service, "StaPrg.exe") + " /dirpath:" + missing + " . ", (string) boxes[0]);
        }

        [Theory]
        [InlineData("GPIB0", true, "/gpib:GPIB0::17")]
        [InlineData(null, true, "offline")]
        [InlineData("GPIB0", false, "offline")]
        public void ServiceArgumentsFollowTheLineStateAndTheIOLibraries(string visa, bool online, string line)
        {
            // Null removes the variable. Online with GPIB0 present gives "/gpib:GPIB0::17", from
            // the configured interface and address 17. No interfaces, or an offline setting, gives
            // "offline".
            Environment.SetEnvironmentVariable(Visa, visa);
            GpibConfigurationForm form = new GpibConfigurationForm();
            // The one form serves as all three setup interfaces the coordinator asks for.
            StaServiceOptionCoordinator coordinator = new StaServiceOptionCoordinator(Configured(online), form, form, form, new DepotLocationForm());
            Assert.Equal(new string[] { "../Service", "StaPrg.exe", "/dirpath:" + database, line, "/model:B1505A" },
                coordinator.CreateArgumentList());
        }

        [Fact]
        public void PollModelReportsAMissingInstrumentAsAFailure()
        {
            PollModelProcess.ExitEventArgs result = null;
            // Exited is raised off the test thread, so the result is handed over through this
            // event.
            ManualResetEvent exited = new ManualResetEvent(false);
            PollModelProcess poll = new PollModelProcess(Configured(true), TimeSpan.Zero, TimeSpan.FromSeconds(0.1), TimeSpan.FromSeconds(0.3));
            poll.Exited += delegate(PollModelProcess sender, PollModelProcess.ExitEventArgs args) { result = args; exited.Set(); };
            poll.Start();
            // With no STA_INSTRUMENT set, nothing answers at GPIB0::17, and AssertNoError rethrows
            // that as the poll failure.
            Assert.True(exited.WaitOne(10000));
            Assert.Equal("The instrument model could not be polled: No instrument answered at GPIB0::17.",
                Assert.Throws<PollModelFailureException>(new Action(result.AssertNoError)).Message);
        }

        [Fact]
        public void AServiceFailingWithAnApplicationExceptionFailsJoinAndLeavesTheProcess()
        {
            CompilerParameters options = new CompilerParameters();
            options.GenerateExecutable = true;
            options.OutputAssembly = Path.Combine(scratch, "Failing.exe");
            // Compiles a program whose Main throws, to show how the domain thread reports the
            // failure.
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(options,
                "class P { static void Main() { throw new System.ApplicationException(\"not ready\"); } }");
            Assert.Empty(compiled.Errors);
            StaServiceDomainThread service = new StaServiceDomainThread(scratch, "Failing.exe");
            service.Start();
            // Join rethrows the program's exception wrapped in StaServiceInvocationException; the
            // innermost exception keeps its message.
            StaServiceInvocationException e = Assert.Throws<StaServiceInvocationException>(new Action(service.Join));
            Assert.Equal("not ready", e.GetBaseException().Message);
        }

        [Fact]
        public void DisablingOnlineChecksOfflineAndEnablingKeepsTheChoice()
        {
            GpibConfigurationForm form = new GpibConfigurationForm();
            IStaServiceOptionSetupUI line = form;
            line.LineState = LineState.Online;
            form.OnlineConfigEnabled = true;
            Assert.Equal(LineState.Online, line.LineState);
            // Disabling the online choice forces Offline, even though Online had been set.
            form.OnlineConfigEnabled = false;
            Assert.Equal(LineState.Offline, line.LineState);
        }

        [Fact]
        public void AMessageWithoutACatalogEntryIsShownAsNotAssigned()
        {
            // The static Post and the instance Notify both show a box. A plain NlsException has no
            // catalog entry, so each box says "not assigned" and gives the type name.
            StaDaemonForm.Post(new Agilent.B1500.Nls.NlsException());
            using (StaDaemonForm form = new StaDaemonForm())
                form.Notify(new Agilent.B1500.Nls.NlsException());
            string box = "Message ID: not assigned|Message ID: not assigned" + Environment.NewLine + "NlsException";
            Assert.Equal(new object[] { box, box }, boxes.ToArray());
        }

        [Fact]
        public void FlexThatExitedByItselfIsStoppedAndStartedAgain()
        {
            using (FlexProcess flex = new FlexProcess(new string[] { TestTree.Daemon, "FlexStub.exe" }))
            {
                // Each Start after the process has exited on its own launches a new process; Stop
                // then returns true and clears the field.
                flex.Start();
                Process first = (Process) Get(flex, "process");
                first.Kill();
                first.WaitForExit();
                flex.Start();
                Process second = (Process) Get(flex, "process");
                Assert.False(second.HasExited);
                second.Kill();
                second.WaitForExit();
                Assert.True(flex.Stop(TimeSpan.FromSeconds(5)));
                Assert.Null(Get(flex, "process"));
            }
        }

        // A desktop configuration file in the scratch folder, from the build's template.
        StaDaemonConfig Config()
        {
            string file = Path.Combine(scratch, "StaDaemon.exe.config");
            // Fills the template's database placeholder and switches desktop mode on.
            File.WriteAllText(file, File.ReadAllText(Path.Combine(TestTree.Out, "../build/StaDaemon/App.config"))
                .Replace("@DATABASE@", database).Replace("<Desktop>false", "<Desktop>true"));
            // Points StaDaemonConfig's private static file field at the scratch copy, so each new
            // StaDaemonConfig reads and saves this file.
            typeof(StaDaemonConfig).GetField("staDaemonConfigFile", Static).SetValue(null, file);
            return new StaDaemonConfig();
        }

        StaDaemonConfig Configured(bool online)
        {
            StaDaemonConfig config = Config();
            config.LineState = online ? LineState.Online : LineState.Offline;
            config.InterfaceName = "GPIB0";
            config.DeviceAddress = 17;
            config.ModelName = "B1505A";
            // Saved, so a daemon built from this config finds an execution mode and does not force
            // the GPIB dialog.
            config.Save();
            return config;
        }

        /// <summary>
        /// Runs create, and the window of the daemon it makes, on a new UI thread. Every daemon takes
        /// the process's singleton and shutdown mutexes for good, so each run gets fresh ones.
        /// </summary>
        void Run(ThreadStart create)
        {
            foreach (string name in new string[] { "singleton", "staMutex" })
                typeof(StaDaemon).GetField(name, Static).SetValue(null, new Mutex());
            // Reset so the wait below sees the daemon of this run, not the previous one.
            daemon = null;
            ui = new Thread(delegate()
            {
                try
                {
                    // Application.Run makes this thread the window's message loop. When Main is
                    // used, daemon stays null and the thread just ends.
                    create();
                    if (daemon != null)
                        Application.Run(daemon.Form);
                }
                catch (Exception e)
                {
                    // Otherwise an exception here would be lost to the test thread.
                    failure = e;
                }
            });
            // Windows Forms expects a single-threaded apartment for its windows and dialogs.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // The wait ends when the handle exists (so BeginInvoke works), when the thread has
            // ended or when it failed.
            Until(delegate { return failure != null || !ui.IsAlive || daemon != null && daemon.Form.IsHandleCreated; }, "window");
            Assert.Null(failure);
        }

        void RunBuiltIn(string path)
        {
            // Null lists with a depot location select the built-in start.
            Run(delegate { daemon = new StaDaemon(null, null, null, new DepotLocation(path)); });
            Until(delegate { return Flex() != null; }, "flex started");
        }

        void StartAndWaitForFlex()
        {
            // Remembers the current flex process, so the wait can tell that a new one has replaced
            // it.
            Process flex = Flex();
            Click(daemon.Form, "buttonStaOperation");
            Until(delegate { return Flex() != null && Flex() != flex && daemon.Form.Visible; }, "flex restarted");
        }

        static void Click(Form form, string control)
        {
            object item = Get(form, control);
            // BeginInvoke runs the click on the UI thread without blocking the test, even when the
            // click opens a modal dialog. Controls are either Buttons or MenuItems.
            form.BeginInvoke(new MethodInvoker(item is Button ? (MethodInvoker) ((Button) item).PerformClick : ((MenuItem) item).PerformClick));
        }

        void Close()
        {
            // Shown again after an auto start, the window re-creates its handle (ShowInTaskbar);
            // a call in between finds none and is made again. A call made just before still runs.
            Until(delegate
            {
                try
                {
                    // BeginInvoke throws InvalidOperationException while the form has no handle,
                    // so Until retries until it succeeds.
                    daemon.Form.BeginInvoke(new MethodInvoker(daemon.Form.Close));
                    return true;
                }
                catch (InvalidOperationException)
                {
                    return false;
                }
            }, "close posted");
            Ended();
        }

        void Ended()
        {
            // Gives the UI thread 20 s to end.
            Assert.True(ui.Join(20000), "daemon closed");
            Assert.Null(failure);
        }

        Process Flex()
        {
            // Reads daemon.flex.process, which is null when no flex process is held.
            return (Process) Get(Get(daemon, "flex"), "process");
        }

        string[] Arguments(string thread)
        {
            return (string[]) Get(Get(daemon, thread), "arguments");
        }

        static string[][] GetArgs(params string[] args)
        {
            // GetArgs fills three out parameters, and reflection writes them back into slots 1 to
            // 3 of this array.
            object[] lists = new object[] { args, null, null, null };
            typeof(StaDaemon).GetMethod("GetArgs", Static).Invoke(null, lists);
            return new string[][] { (string[]) lists[1], (string[]) lists[2], (string[]) lists[3] };
        }

        static object Get(object target, string name)
        {
            // Walks up the base types, because GetField on a derived type does not return private
            // fields declared in its bases.
            for (Type type = target.GetType(); ; type = type.BaseType)
                if (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic) != null)
                    return type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        static bool Gone(int process)
        {
            try
            {
                // GetProcessById throws ArgumentException when no process has that id, which also
                // counts as gone.
                return Process.GetProcessById(process).HasExited;
            }
            catch (ArgumentException)
            {
                return true;
            }
        }

        static void Until(Condition condition, string what)
        {
            // Polls every 50 ms and fails with the given text once 20 s have passed.
            for (DateTime end = DateTime.Now.AddSeconds(20); !condition(); Thread.Sleep(50))
                Assert.True(DateTime.Now < end, what);
        }

        void Answer()
        {
            while (!stop)
            {
                Thread.Sleep(50);
                try
                {
                    // Message boxes show up as forms of type MessageBoxForm. The DialogResult
                    // check keeps a box that is already closing from being recorded twice.
                    foreach (Form form in Application.OpenForms)
                        if (!stop && form.GetType().Name == "MessageBoxForm" && form.IsHandleCreated && form.DialogResult == DialogResult.None)
                        {
                            Form box = form;
                            // The text comes from the box's private msgbox_text field.
                            boxes.Add(box.Text + "|" + Get(box, "msgbox_text"));
                            // Setting DialogResult on the box's own thread closes the modal box.
                            box.Invoke(new MethodInvoker(delegate { box.DialogResult = answer; }));
                        }
                }
                catch (InvalidOperationException)
                {
                }
            }
        }
    }
}
