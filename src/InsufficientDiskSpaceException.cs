/*
 * Reports a drive without enough room. It carries the drive name, the space found and the space
 * required. All three are saved to and restored from serialization data under keys passed through
 * Qualify, and are handed to the localized message as arguments in that order.
 */
using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;

namespace Agilent.B1500.StaDaemon
{
/// <summary>
/// Summary description for InsufficientDiskSpaceException.
/// </summary>
[Serializable]
public class InsufficientDiskSpaceException : NlsException
{
    private string drive;
    private ulong space;
    private ulong required;
	
	public InsufficientDiskSpaceException(string drive, ulong space, ulong required)
	{
        // A null drive is stored as an empty string, so serialization and the message never carry
        // null for it.
        this.drive = (drive == null) ? string.Empty : drive;
        this.space = space;
        this.required = required;
    }
		
	public InsufficientDiskSpaceException(SerializationInfo info, StreamingContext context)
        : base(info, context)
	{
        drive = info.GetString(Qualify("drive"));
        space = info.GetUInt64(Qualify("space"));
        required = info.GetUInt64(Qualify("required"));
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue(Qualify("drive"), drive);
        info.AddValue(Qualify("space"), space);
        info.AddValue(Qualify("required"), required);
    }

    protected override NlsMessage CreateNlsMessage(string key)
    {
        return new NlsMessage(key, new object[] { drive, space, required });
    }
}
}
