// Stand-in for the library recovery tool of the measurement application, run by the daemon as
// LibRcv.exe /DIRPATH:"db" [/VERIFY]. With /VERIFY it checks the database and exits 1 when its lib
// folder is missing; without it, it recovers the database by making the lib folder again. A failed
// recovery writes its reason to LibRcv.err in the temporary folder and exits 1.
using System;
using System.IO;

class LibRcv
{
    static int Main(string[] args)
    {
        Console.WriteLine("LibRcv.exe started with: " + string.Join(" ", args));
        string database = null;
        bool verify = false;
        foreach (string arg in args)
            if (arg.ToUpper().StartsWith("/DIRPATH:"))
                database = arg.Substring(9).Trim('"');
            else if (arg.ToUpper() == "/VERIFY")
                verify = true;

        try
        {
            string lib = Path.Combine(database, "lib");
            if (verify)
                return Directory.Exists(lib) ? 0 : 1;
            Directory.CreateDirectory(lib);
            return 0;
        }
        catch (Exception e)
        {
            File.WriteAllText(Path.Combine(Path.GetTempPath(), "LibRcv.err"), e.Message + Environment.NewLine);
            return 1;
        }
    }
}
