using System;


namespace Agilent.B1500.StaDaemon
{
	/// <summary>
	/// The property must stay public and read/write, and the class must keep a public
	/// parameterless constructor, for XmlSerializer to round-trip the file.
	/// </summary>
	public sealed class PreferenceData : ICloneable
	{
		private bool autoStart;

		public PreferenceData()
		{
			this.autoStart = false;
		}

		private PreferenceData(PreferenceData x)
		{
			this.autoStart = x.autoStart;
		}

		public bool AutoStart
		{
			get
			{
				return this.autoStart;
			}
			set
			{
				this.autoStart = value;
			}
		}

		public object Clone()
		{
			return new PreferenceData(this);
		}
	}
}
