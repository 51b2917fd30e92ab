using System;
using System.Collections;
using Agilent.B1500.InterOpModels.IOLibrariesSuite;


namespace Agilent.B1500.StaDaemon
{
/// <summary>
/// Summary description for GpibConfigurationSetupCoordinator.
/// </summary>
public class GpibConfigurationSetupCoordinator
{
	// prefix for command line argument
	private const string argumentPrefix = "/gpib:";

	// device address range [min, max]
	private const int deviceAddressMax = 30;
	/// <summary>
	/// Addresses 0 through 30 inclusive are accepted, so the address list has 31 entries.
	/// </summary>
	private const int deviceAddressMin = 0;

	/* private data member
	 * 
	 * gpibConfiguration: the model object
	 * gui: the GUI form 
     * ioLibraryInstalled: Whether IO libraries suite was installed in current environment.	
    */
	private IGpibConfiguration gpibConfiguration;
	private IGpibConfigurationSetupUI gui;
    private bool ioLibraryInstalled;

	/// <summary>
	/// Both arguments are required; a null for either throws before any handler is attached or the
	/// UI is filled.
	/// </summary>
	public GpibConfigurationSetupCoordinator(IGpibConfiguration gpibConfiguration, IGpibConfigurationSetupUI gui)
	{
		if (gpibConfiguration == null || gui == null)
		{
			throw new ArgumentNullException();
		}
		
		this.gpibConfiguration = gpibConfiguration;
		this.gui = gui;

		// attach event handlers

		this.gui.Loaded += new EventHandler(Gui_Loaded);
		this.gui.Committed += new EventHandler(Gui_Committed);

        // Updates UI content.
        this.gui.SetInterfaceNameList(BuildInterfaceNameList());
		this.gui.SetDeviceAddressList(BuildDeviceAddressList());

        // Whether IO libraries suite was installed in current environment.	
        ioLibraryInstalled = IOLibrariesProbeFactory.Create().TestInstallation();
        this.gui.OnlineConfigEnabled = ioLibraryInstalled;
	}

	public bool NotConfigured
	{
		get
		{
            // True only when the IO libraries are installed and the stored configuration fails
            // validation; without the libraries this is always false.
            return ioLibraryInstalled && (!IsGpibConfigurationValid(gpibConfiguration));
		}
	}
	
	/// <summary>
	/// Produces "/gpib:&lt;interface&gt;::&lt;address&gt;", for example "/gpib:GPIB0::17", or an
	/// empty string when the libraries are absent or the configuration is invalid.
	/// </summary>
	public string CreateArgument()
	{
        // Whether IO libraries suite was installed in current environment.
        if (!ioLibraryInstalled)
        {
            return string.Empty;
        }

		return this.IsGpibConfigurationValid(gpibConfiguration)
                ? argumentPrefix + gpibConfiguration.InterfaceName
                                + "::" + gpibConfiguration.DeviceAddress
                : string.Empty;
    }


    /* Build SICL Interface Name List for GUI control
     * 
     * Returns: the list
     */
    private static string[] BuildInterfaceNameList()
    {
        // Copying through ArrayList turns whatever collection the probe returns into a string
        // array.
        return new ArrayList(IOLibrariesProbeFactory.Create().QueryInterfaceVisaNames()).ToArray(typeof(string)) as string[];
    }
	/* Build Address List for GUI control
	 * 
	 * Returns: the list
	 */
	private static int[] BuildDeviceAddressList()
	{
		ArrayList deviceAddressList = new ArrayList();
		
		for (int i = deviceAddressMin; i <= deviceAddressMax; i++)
		{
			deviceAddressList.Add(i);
		}
		
		return (int[])deviceAddressList.ToArray(typeof(int));
	}

	/* The validation rule of the model
	 * 
	 * interfaceName: whitespace excluded string
	 * deviceAddress: an integer between deviceAddressMin and deviceAddressMax
	 * 
	 * Returns: if the configurations are valid
	 */
    public bool IsGpibConfigurationValid(IGpibConfiguration gpibConfiguration)
	{		
		// Evaluation short-circuits, so the address is not checked when the interface name already
		// fails.
		return this.IsInterfaceNameValid(gpibConfiguration.InterfaceName)
			&& this.IsDeviceAddressValid(gpibConfiguration.DeviceAddress);
	}

	private bool IsInterfaceNameValid(string interfaceName)
	{
		// A null name would throw here rather than count as invalid; whitespace-only names are
		// rejected.
		return interfaceName.Trim().Length > 0;
	}

	private bool IsDeviceAddressValid(int deviceAddress)
	{
		return deviceAddress <= deviceAddressMax
            && deviceAddress >= deviceAddressMin;
	}

	/* The usual notification <==> direct manipulation protocol
	 * For GUI controllers, only gui has the authority to notify, they manipulate the model only.
	 */
	private void SetInterfaceName()
	{
		// An invalid stored name is shown as an empty string rather than left unchanged in the UI.
		this.gui.InterfaceName = this.IsInterfaceNameValid(gpibConfiguration.InterfaceName)
			? gpibConfiguration.InterfaceName
			: string.Empty;
	}
	
	private void SetDeviceAddress()
	{
		// An out-of-range stored address leaves the UI's current address as it was.
		if (this.IsDeviceAddressValid(gpibConfiguration.DeviceAddress))
        {
		    this.gui.DeviceAddress = gpibConfiguration.DeviceAddress;
        }
	}
	
	private void UpdateInterfaceName()
	{
		// Invalid UI values are silently dropped, so the model keeps its previous value on commit.
		if (this.IsInterfaceNameValid(this.gui.InterfaceName))
        {
			gpibConfiguration.InterfaceName = this.gui.InterfaceName;
        }
	}
	
	private void UpdateDeviceAddress()
	{
		if (this.IsDeviceAddressValid(this.gui.DeviceAddress))
        {
		    gpibConfiguration.DeviceAddress = this.gui.DeviceAddress;
        }
	}
	
	private void Gui_Loaded(object sender, EventArgs args)
	{
		this.SetInterfaceName();
		this.SetDeviceAddress();
	}
		
	private void Gui_Committed(object sender, EventArgs args)
	{
		this.UpdateInterfaceName();
		this.UpdateDeviceAddress();
	}
}
}
