using System;
using System.Windows.Forms;

namespace Agilent.B1500.StaDaemon
{
	public class GpibConfiguration : ICloneable
	{
		private string interfaceName;
		private int deviceAddress;

		public GpibConfiguration()
		{
			this.interfaceName = String.Empty;
			this.deviceAddress = 0;
		}

		/// <summary>
		/// Copy used only by Clone; both fields are immutable values, so a field copy is a full
		/// copy.
		/// </summary>
		private GpibConfiguration(GpibConfiguration that)
		{
			// Note that this is a private constructor for internal use.
			// We don't have to check consistency here.
			this.interfaceName = that.interfaceName;
			this.deviceAddress = that.deviceAddress;
		}

		public string InterfaceName {
			get { return this.interfaceName; }
			// Null becomes an empty string and other values are trimmed, so this never holds null
			// or edge whitespace.
			set { this.interfaceName = value == null ? String.Empty : value.Trim(); }
		}

		public int DeviceAddress {
			get { return this.deviceAddress; }
			// Stored without a range check; the dialog limits it only to the offered list.
			set { this.deviceAddress = value; }
		}

		public object Clone()
		{
			return new GpibConfiguration(this);
		}	
	}
}
