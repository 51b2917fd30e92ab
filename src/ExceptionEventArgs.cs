/*
 * Event data that carries one exception; the constructor rejects null, so Exception is never null
 * once built.
 */
using System;

namespace Agilent.B1500.StaDaemon
{
	public class ExceptionEventArgs : EventArgs
	{
		private Exception exception;

		public ExceptionEventArgs(Exception exception)
		{
			if (exception == null) {
				throw new ArgumentNullException();
			}
			this.exception = exception;
		}

		public Exception Exception {
			get { return this.exception; }
		}
	}
}
