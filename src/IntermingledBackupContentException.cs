/*
 * Carries one content string for a backup error. It is saved and restored under a key passed
 * through Qualify and is the localized message's only argument.
 */
using System;
using System.Runtime.Serialization;
using Agilent.B1500.Nls;


namespace Agilent.B1500.StaDaemon
{
/// <summary>
/// Summary description for IntermingledBackupContentException.
/// </summary>
[Serializable]
public class IntermingledBackupContentException : NlsException
{
    private string content;

    public IntermingledBackupContentException(string content)
    {
        // Null becomes an empty string, so GetObjectData and the message never see null.
        this.content = (content == null) ? string.Empty : content;
    }
		
	protected IntermingledBackupContentException(SerializationInfo info, StreamingContext context)
        : base(info, context)
	{
        content = info.GetString(Qualify("content"));
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue(Qualify("content"), content);
    }

    protected override NlsMessage CreateNlsMessage(string key)
    {
        return new NlsMessage(key, new object[] { content });
    }
}
}
