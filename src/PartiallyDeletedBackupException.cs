/*
 * Localized exception with no fields; the protected constructor restores it through NlsException's
 * serialization.
 */
using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;


namespace Agilent.B1500.StaDaemon
{
    [Serializable()]
	public class PartiallyDeletedBackupException : NlsException
	{
        public PartiallyDeletedBackupException()
		{
		}

        protected PartiallyDeletedBackupException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
	}
}
