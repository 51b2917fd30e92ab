/*
 * Dialog contract for GPIB settings: the caller fills the interface name and address choice lists,
 * reads and writes the selection, and toggles online configuration.
 */
namespace Agilent.B1500.StaDaemon
{
    using System;
    using System.Windows.Forms;

	public interface IGpibConfigurationSetupUI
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

		bool OnlineConfigEnabled
        {
			get;
			set;
		}

		void SetInterfaceNameList(string[] interfaceNameList);

		void SetDeviceAddressList(int[] deviceAddressList);

		DialogResult ShowDialog();

		event EventHandler Loaded;

		event EventHandler Committed;
	}
}
