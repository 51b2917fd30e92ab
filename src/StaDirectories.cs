/*
 * Supplies the fixed paths of the suite: folders relative to "..", the built-in database on drive
 * D, and configuration folders under the machine-wide and per-user application data folders, each
 * inside Agilent\EasyEXPERT. Relative paths resolve against the current directory at the time they
 * are used.
 */
using System;
using System.IO;

namespace Agilent.B1500.StaDaemon
{
    /// <summary>
    /// Summary description for StaDirectories
    /// </summary>
    public class StaDirectories
    {
        /// <summary>
        /// Relative to the current directory; StaSetup sets that directory before these paths are
        /// used.
        /// </summary>
        public static readonly string StaRoot = "..";
        public static readonly string Migration = Path.Combine( StaRoot, "DbMigration" );
        public static readonly string Service = Path.Combine( StaRoot, "Service" );
        public static readonly string ApplicationTests = Path.Combine( StaRoot, "Application Tests" );
        
        /// <summary>
        /// Yields "D:\Agilent\EasyEXPERT\1" on Windows.
        /// </summary>
        public static readonly string DatabaseOnB1500 = Path.Combine( "D:" + Path.DirectorySeparatorChar, Path.Combine(  "Agilent", Path.Combine( "EasyEXPERT", "1" ) ) );
        /// <summary>
        /// Computed once when the type initializes, e.g.
        /// &lt;CommonApplicationData&gt;\Agilent\EasyEXPERT\User\Database\1.
        /// </summary>
        public static readonly string DefaultDesktopDatabase = Path.Combine( GetUserDirectory(), Path.Combine(  "Database", "1" ) );

        
        /// <summary>
        /// Machine-wide; unlike the per-user path, this folder is not created here.
        /// </summary>
        public static string GetConfigDirectory()
        {
            string commonConfigDirectoryBase = GetCommonConfigDirectoryBase();
            return Path.Combine( commonConfigDirectoryBase, "Daemon" );
        }
        
        public static string GetUserConfigDirectory()
        {
            string userConfigDirectoryBase = GetUserConfigDirectoryBase();
            return Path.Combine( userConfigDirectoryBase, "Daemon" );
        }

        public static string GetUserDirectory()
        {
            string commonConfigDirectoryBase = GetCommonConfigDirectoryBase();
            return Path.Combine( commonConfigDirectoryBase, "User" );
        }

        private static string GetCommonConfigDirectoryBase()
        {
            return Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ), GetConfigSubDirectory() );
        }
        
        private static string GetUserConfigDirectoryBase()
        {
            string result = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), GetConfigSubDirectory() );
            // CreateDirectory creates any missing levels and does nothing if they exist, so
            // callers can write to the returned folder at once.
            Directory.CreateDirectory( result );
            return result;
        }

        private static string GetConfigSubDirectory()
        {
            return Path.Combine( "Agilent", "EasyEXPERT" );
        }
    }
}
