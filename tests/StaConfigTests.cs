/*
 * Tests StaConfig.exe by starting it as a child process in a folder that holds its files, then
 * checking its exit code and printed text. Run is the helper every test calls. It sets both the
 * working folder and TMPDIR to that folder, so the program finds its script there and the error
 * file lands there too.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Agilent.B1500.StaDaemon.Tests
{
    /// <summary>
    /// StaConfig.exe run in its folder, where it finds configure_app_data.vbs and the
    /// stand-in of the Windows script host.
    /// </summary>
    public class StaConfigTests
    {
        /// <summary>
        /// Runs StaConfig.exe of the folder in that folder, with the temporary folder set to it too;
        /// returns the exit code and what was printed.
        /// </summary>
        static int Run(string folder, string arguments, out string output)
        {
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(folder, "StaConfig.exe"), arguments);
            info.WorkingDirectory = folder;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.EnvironmentVariables["TMPDIR"] = folder;
            using (Process process = Process.Start(info))
            {
                // Standard output is read to its end before standard error, and both are read
                // before WaitForExit. The two are joined so assertions can match text from either
                // stream.
                output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Fact]
        public void DesktopRunsTheConfigureScriptWithItsArguments()
        {
            string output;
            Assert.Equal(0, Run(TestTree.Daemon, "/DESKTOP", out output));
            Assert.Contains("cscript.exe configure_app_data.vbs /DESKTOP /OS:", output);
            // The base path must be the machine's common application data folder, followed
            // directly by the account switch.
            Assert.Contains(" /BasePath:" + Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + " /Account:", output);
        }

        [Theory]
        [InlineData("")]
        [InlineData("/desktop")]
        public void BadUsagePrintsTheHelpAndExits1(string arguments)
        {
            string output;
            // An empty argument list and the lowercase "/desktop" both count as bad usage, so the
            // switch match is case-sensitive.
            Assert.Equal(1, Run(TestTree.Daemon, arguments, out output));
            Assert.Contains("USAGE:", output);
            Assert.DoesNotContain("cscript.exe", output);
        }

        [Fact]
        public void AMissingScriptExits1AndWritesStaConfigErr()
        {
            string folder = TestTree.NewFolder();
            try
            {
                // Only the program and cscript.exe are copied, leaving configure_app_data.vbs
                // absent so the missing-script path runs.
                foreach (string name in new string[] { "StaConfig.exe", "cscript.exe" })
                    File.Copy(Path.Combine(TestTree.Daemon, name), Path.Combine(folder, name));
                string output;
                Assert.Equal(1, Run(folder, "/B1500A", out output));
                Assert.Contains("script not found: configure_app_data.vbs", output);
                Assert.Contains("Configre script failed.", File.ReadAllText(Path.Combine(folder, "StaConfig.err")));
            }
            finally
            {
                // Deletes the scratch folder recursively, even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
