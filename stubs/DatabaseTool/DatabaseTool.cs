// Stand-in for three database tools of the measurement application, run in AppDomains of the
// daemon and of StaSetup.exe with /DIRPATH:db: the database migration (DbMigr.exe, also with /F,
// or /VERIFY to judge the database only), the function module list update (StaUpd.exe, /VERIFY to
// check that the library loads) and the application test library setup (AppSetup.exe, with
// /D:folder). One source built under the three names: it prints the arguments it got and, like the
// real tools, cannot work on a folder that holds no database, so a /DIRPATH: folder without a lib
// folder throws, which its callers report as a corrupt database or a failed setup.
using System;
using System.IO;

class DatabaseTool
{
    static void Main(string[] args)
    {
        string name = typeof(DatabaseTool).Assembly.GetName().Name + ".exe";
        Console.WriteLine(name + " started with: " + string.Join(" ", args));
        foreach (string arg in args)
            if (arg.ToUpper().StartsWith("/DIRPATH:") && !Directory.Exists(Path.Combine(arg.Substring(9), "lib")))
                throw new DirectoryNotFoundException("The folder " + arg.Substring(9) + " holds no database (no lib folder).");
        Console.WriteLine(name + " ended.");
    }
}
