// Stand-in for the two host programs of the measurement application that the daemon runs in
// AppDomains of its own process: the service (StaPrg.exe, e.g. "/dirpath:db /gpib:GPIB0::17
// /model:M" or "/dirpath:db offline /model:M") and the shell program (StaShell.exe, no arguments).
// One source built under both names: it prints the arguments it got and returns. Like the real
// service it cannot run without its database, so a /dirpath: naming a missing folder throws, which
// the daemon reports as an invocation failure.
using System;
using System.IO;

class HostProgram
{
    static void Main(string[] args)
    {
        string name = typeof(HostProgram).Assembly.GetName().Name + ".exe";
        Console.WriteLine(name + " started with: " + string.Join(" ", args));
        foreach (string arg in args)
            if (arg.ToLower().StartsWith("/dirpath:") && !Directory.Exists(arg.Substring(9)))
                throw new DirectoryNotFoundException("The database " + arg.Substring(9) + " does not exist.");
        Console.WriteLine(name + " ended.");
    }
}
