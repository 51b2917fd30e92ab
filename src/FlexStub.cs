using System;
using System.Threading;

namespace Agilent.B1500.StaDaemon
{
	public class FlexStub
	{
		[MTAThread]
		private static void Main(string[] args)
		{
			// Stands in for the real program; it quits on '#', the same character that Stop
			// writes, or when its standard input is closed.
			Console.Out.WriteLine("FLEX Stub: Enter # to quit: ");
			while(true) {
				int i = Console.In.Read();
				if (i == '#' || i < 0) { // Ctrl+T is not equivalent to '\x14' in .NET.
					break;
				}
				// Each character read costs 500 ms, so a long line on standard input slows the
				// exit.
				Thread.Sleep(TimeSpan.FromMilliseconds(500));
			}
			return;
		}
	}
}
