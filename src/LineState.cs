/*
 * The two line states a service option can take: online or offline.
 */
namespace Agilent.B1500.StaDaemon
{
	public enum LineState
    {
		Online,

		Offline
	}
}
