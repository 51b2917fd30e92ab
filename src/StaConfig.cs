/*
 * Provides a command-line entry point that checks for a single option argument and then runs a
 * VBScript under cscript.exe to configure application data directories. The script receives the
 * option, an OS family, the common application data path and a localized account name. Main
 * returns 0 on success and 1 on bad usage or on any exception, which it writes to standard error
 * and appends to StaConfig.err in the temp folder.
 */
namespace Agilent.B1500.StaDaemon {
	using System;
	using System.IO;
	using System.Diagnostics;
	using System.Reflection;
	using System.Security.Principal;
	using System.Windows.Forms;

	public class StaConfig {
		/// <summary> 
		/// Space constants used to declare the entry point option.
		/// </summary>
		public class Option {
			public const string B1500A = "/B1500A";
			
			
			public const string Desktop = "/DESKTOP";
		}

		private static int Main(string[] args) {
			// Anything other than exactly one argument, such as none or two, prints usage and
			// returns 1.
			if(1 != args.Length) {
				//
				//Print out help message and exit.
				//
				StaConfig.PrintHelp(Console.Out);
				return 1;
			}
			string option;

			try {
				option = args[0];

				// The comparison is exact and case-sensitive, so "/b1500a" is rejected.
				if((Option.B1500A != option) && (Option.Desktop != option)) {
					//
					//Print out help message and exit.
					//
					StaConfig.PrintHelp(Console.Out);
	  				return 1;
				}

				//
				//Add access control.
				//
				StaConfig.Configure(option); 
				
				return 0;
			} catch(Exception e) {
				//
				//if trouble occurs, exception is caught.
				//
				Console.Error.WriteLine(e);
				// Opened in append mode, so errors from repeated runs accumulate in the same file.
				using (StreamWriter writer = new StreamWriter(Path.Combine(Path.GetTempPath(), "StaConfig.err"), true)) {
					writer.WriteLine(e);
				}
			}
			return 1;    
		}

		private static void Configure(string option) {
			string vbsPath = "configure_app_data.vbs";
			// On versions below 6.0 the script gets "xp" and the World SID's account; otherwise it
			// gets "vista" and the built-in Users account.
			Version vistaVersion = new Version(6, 0);
			/*
			where,
				{0}: -- vbsPath
				{1}: --option
				{2}: --OS
				{3}: --BasePath
				{4}: --Account
			*/
			string format = "\"{0}\" {1} /OS:{2} /BasePath:\"{3}\" /Account:{4}";
			string arguments = string.Format(format,
				vbsPath,
				option,
				(Environment.OSVersion.Version < vistaVersion) ? "xp" : "vista",
				Environment.GetFolderPath(
					Environment.SpecialFolder.CommonApplicationData),
				(Environment.OSVersion.Version < vistaVersion) 
					? GetAccountName(new SecurityIdentifier(WellKnownSidType.WorldSid, null))
					: GetAccountName(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null)));

			ProcessStartInfo psInfo = new ProcessStartInfo();
			// The relative script path is resolved against this directory, next to the executable.
			psInfo.WorkingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			psInfo.FileName = "cscript.exe";
			psInfo.Arguments = arguments;

			using (Process ps = Process.Start(psInfo)) {
				// Waits for the script; a nonzero exit code becomes an exception, which Main turns
				// into exit status 1.
				ps.WaitForExit();
				if(0 != ps.ExitCode) { 
					throw new ApplicationException("Configre script failed.");
				}
			}
		}

		private static string GetAccountName(SecurityIdentifier sid) {
			//
			//SID to user name.	
			//
			NTAccount ntAccount = (NTAccount)sid.Translate(typeof(NTAccount));
			return ntAccount.ToString();
		}

		private static void PrintHelp(TextWriter writer) {
			writer.Write(
@"

StaConfig:
   This tool builds application data directories 
   for EasyEXPERT A.03.20 or later.

USAGE:

   StaConfig.exe option
   
      OPTIONS:
         /B1500A:  building for B1500A.
         /DESKTOP: building for Desktop PC.
   
   Exit status is 0 if OK, 1 if serious trouble.

(c) Copyright 2008 Agilent Technologies

");
		}
	} 
} 
