/*
 * Event data carrying one path that is never null: a null path is stored as an empty string.
 */
using System;


namespace Agilent.B1500.StaDaemon
{
	public class PathEventArgs : EventArgs
	{
		public readonly string Path;

		public PathEventArgs(string path)
		{
			Path = (path != null ? path : string.Empty);
		}
	}
}
