/*
 * Holds the GPIB interface name and device address as read-write settings.
 */
namespace Agilent.B1500.StaDaemon
{
	public interface IGpibConfiguration
    {
		string InterfaceName
        {
			get;
			set;
		}

		int DeviceAddress
        {
			get;
			set;
		}
	}
}
