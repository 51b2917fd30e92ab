/*
 * A localized exception with no extra data. The depot setup coordinator raises it when the stored
 * location lacks its lib and log subfolders.
 */
using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
	[Serializable]
	public class DepotNotFoundException : NlsException
	{
		public DepotNotFoundException()
		{
		}

		public DepotNotFoundException(
			SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
