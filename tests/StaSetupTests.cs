using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Agilent.B1500.StaDaemon.Tests
{
    /// <summary>
    /// StaSetup.exe run as a user runs it, on the database of out/Daemon's configuration
    /// or, from a copy of the program with its own configuration, on a folder with no database.
    /// </summary>
    public class StaSetupTests : IDisposable
    {
        readonly string scratch = TestTree.NewFolder();
        string output;
        string error;

        public void Dispose()
        {
            Directory.Delete(scratch, true);
        }

        int StaSetup(string directory, string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(directory, "StaSetup.exe") + "\" " + arguments);
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            // StaSetup.err goes to the temporary folder.
            startInfo.EnvironmentVariables["TMPDIR"] = scratch;
            using (Process process = Process.Start(startInfo))
            {
                // Both outputs are a few lines, well below what a pipe holds.
                output = process.StandardOutput.ReadToEnd();
                error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// The program copied into the scratch folder with its own configuration.
        /// </summary>
        void CopyOfStaSetup(string config)
        {
            foreach (string file in new string[] { "StaSetup.exe", "Nls.dll" })
                File.Copy(Path.Combine(TestTree.Daemon, file), Path.Combine(scratch, file));
            File.WriteAllText(Path.Combine(scratch, "StaDaemon.exe.config"), config);
        }

        [Fact]
        public void RunsMigUpdAndAppOnTheConfiguredDatabase()
        {
            string dirPath = "/DIRPATH:" + Path.Combine(TestTree.Out, "Database/1");
            Assert.Equal(0, StaSetup(TestTree.Daemon, "\"" + TestTree.Daemon + "\" mig upd app"));
            Assert.Contains("DbMigr.exe started with: " + dirPath + Environment.NewLine, output);
            Assert.Contains("StaUpd.exe started with: " + dirPath + Environment.NewLine, output);
            Assert.Contains("AppSetup.exe started with: " + dirPath + " /D:../Application Tests", output);
        }

        [Fact]
        public void WithoutArguments_WritesTheUsage()
        {
            Assert.Equal(0, StaSetup(TestTree.Daemon, ""));
            Assert.StartsWith("usage: StaSetup.exe <working directory> [mig] [upd] [app]", error);
            Assert.Equal("", output);
        }

        /// <summary>
        /// The configuration is read next to the program, so a copy of it is pointed at an empty
        /// folder; the tools still come from out/ through the working directory.
        /// </summary>
        [Fact]
        public void OnAFolderWithoutDatabase_StopsAtTheFirstToolAndFailsWithItsError()
        {
            string empty = Directory.CreateDirectory(Path.Combine(scratch, "empty")).FullName;
            string config = File.ReadAllText(Path.Combine(TestTree.Daemon, "StaDaemon.exe.config"));
            CopyOfStaSetup(config.Replace(Path.Combine(TestTree.Out, "Database/1"), empty));

            Assert.NotEqual(0, StaSetup(scratch, "\"" + TestTree.Daemon + "\" upd mig"));
            Assert.Contains("StaUpd.exe started with: /DIRPATH:" + empty, output);
            Assert.DoesNotContain("DbMigr.exe", output);
            Assert.Contains("DirectoryNotFoundException: The folder " + empty + " holds no database", error);
            Assert.Contains("DirectoryNotFoundException", File.ReadAllText(Path.Combine(scratch, "StaSetup.err")));
        }

        /// <summary>
        /// A configuration that is no XML ends in catalog message 1002, with its text.
        /// </summary>
        [Fact]
        public void WithABrokenConfiguration_FailsWithTheCatalogMessage()
        {
            CopyOfStaSetup("<configuration><Broken></configuration>");

            Assert.NotEqual(0, StaSetup(scratch, "\"" + TestTree.Daemon + "\" mig"));
            Assert.Equal("", output);
            Assert.Contains("The configuration file StaDaemon.exe.config is not valid: ", File.ReadAllText(Path.Combine(scratch, "StaSetup.err")));
        }
    }
}
