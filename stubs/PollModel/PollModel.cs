// Stand-in for the model poll program of the measurement application, run by the daemon as
// PollModel.exe "interface address delay interval duration" (times in seconds). It simulates the
// instrument: the setting STA_INSTRUMENT (environment variable "interface address model", e.g.
// "GPIB0 17 M1") tells which instrument answers where. After the delay it polls every interval;
// when the instrument answers at the asked interface and address, its model goes to stdout (exit
// 0); when none has answered by the end of the duration, the reason goes to stderr (exit 1). A
// newline on stdin quits it at once with no output. Its standard streams are its answer to the
// daemon, so it prints its arguments nowhere else.
using System;
using System.Threading;

class PollModel
{
    static readonly ManualResetEvent quit = new ManualResetEvent(false);

    static int Main(string[] args)
    {
        TimeSpan delay = TimeSpan.FromSeconds(double.Parse(args[2]));
        TimeSpan interval = TimeSpan.FromSeconds(double.Parse(args[3]));
        DateTime end = DateTime.Now + delay + TimeSpan.FromSeconds(double.Parse(args[4]));
        Thread reader = new Thread(new ThreadStart(WaitForNewline));
        reader.IsBackground = true;
        reader.Start();

        if (!quit.WaitOne(delay, false))
            do
            {
                string setting = Environment.GetEnvironmentVariable("STA_INSTRUMENT");
                string[] words = (setting == null ? "" : setting).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 3 && words[0] == args[0] && words[1] == args[1])
                {
                    Console.WriteLine(words[2]);
                    return 0;
                }
            }
            while (DateTime.Now < end && !quit.WaitOne(interval, false));

        if (quit.WaitOne(0, false))
            return 0;
        Console.Error.WriteLine("No instrument answered at " + args[0] + "::" + args[1] + ".");
        return 1;
    }

    static void WaitForNewline()
    {
        Console.In.ReadLine();
        quit.Set();
    }
}
