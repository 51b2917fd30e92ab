using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Agilent.B1500.StaDaemon
{
	/// <summary>
	/// Keeps only the StaDaemonOption subtree of the config file in memory. A cache clone holds the
	/// last state known to be saved.
	/// </summary>
	public class StaDaemonConfig
		: IStaDaemonConfig, IStaServiceOption, IGpibConfiguration
		, IDepotLocation, IModelInfo
	{
		// Sta.Daemon.exe.config file is a generic interface of .NET Framework
		// configuration system. Many information specific to STA are
		// also stored not in this file by individual STA development
		// group. This conglomeration of information can make maintenance
		// difficult. StaDaemonConfig maintains all such unique information
		// in Sta.Daemon.exe.config file by adopting additional content
		// specific subset of XML document. See "StaDaemonConfig.xsd" file
		// to know the structure of Sta.Daemon.exe.config.
		static readonly string staDaemonConfigFile;
		const string staDaemonOptionXPath = "configuration/StaDaemonOption";
		const string staServiceOptionXPath =
			"configuration/StaDaemonOption/StaServiceOption";
		const string gpibConfigurationXPath =
			"configuration/StaDaemonOption/StaServiceOption/GpibConfiguration/";
		const string depotLocationXPath =
			"configuration/StaDaemonOption/StaServiceOption/DepotLocation/";
		const string modelInfoXPath =
			"configuration/StaDaemonOption/StaServiceOption/ModelInfo/";

		public static readonly string StaDaemonConfigFileName =
			"StaDaemon.exe.config";

		/// <summary>
		/// A copy next to the executable takes precedence over the one in the shared configuration
		/// directory.
		/// </summary>
		static StaDaemonConfig ()
		{
			// If file for developer to work in such as \com\build\StaNT\StaDaemon.exe.config exists,
			// it will be used instead of main config file because STA always uses main config file.
			// Program IO.Directory.GetCurrentDirectory shows working directory which is sometimes different
			// from application folder or runtime folder.
			string developerConfig = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, StaDaemonConfigFileName);
			if (System.IO.File.Exists(developerConfig))
			{
				staDaemonConfigFile = developerConfig;
			}
			else
			{
				staDaemonConfigFile = System.IO.Path.Combine(StaDirectories.GetConfigDirectory(), StaDaemonConfigFileName);
			}
		}

		StaDaemonOption staDaemonOption;
		StaDaemonOption staDaemonOptionCache;

		/// <summary>
		/// The cache starts equal to what was read, so Save can roll back to it.
		/// </summary>
		public StaDaemonConfig ()
		{
			staDaemonOption = CreateStaDaemonOption ();
			staDaemonOptionCache = (StaDaemonOption)
				staDaemonOption.Clone ();
		}

		public string InterfaceName
		{
			get
			{
				return staDaemonOption.StaServiceOption.GpibConfiguration
					.InterfaceName;
			}
			set
			{
				// Trimming on set keeps surrounding spaces out of the file and out of the change
				// comparison.
				staDaemonOption.StaServiceOption.GpibConfiguration
					.InterfaceName = value == null ? string.Empty : value.Trim ();
			}
		}

		public int DeviceAddress
		{
			get
			{
				return staDaemonOption.StaServiceOption.GpibConfiguration
					.DeviceAddress;
			}
			set
			{
				staDaemonOption.StaServiceOption.GpibConfiguration
					.DeviceAddress = value;
			}
		}

		public LineState LineState
		{
			get
			{
				return staDaemonOption.StaServiceOption.LineState;
			}
			set
			{
				staDaemonOption.StaServiceOption.LineState = value;
			}
		}

		public string Path
		{
			get
			{
				return staDaemonOption.StaServiceOption.DepotLocation.Path;
			}
			set
			{
				staDaemonOption.StaServiceOption.DepotLocation.Path = value == null
					? string.Empty : value.Trim ();
			}
		}

		public string ModelName
		{
			get
			{
				return staDaemonOption.StaServiceOption.ModelInfo.ModelName;
			}
			set
			{
				staDaemonOption.StaServiceOption.ModelInfo.ModelName = value;
			}
		}

		public bool IsDesktop ()
		{
			return staDaemonOption.Desktop;
		}

		// When this method have finished, all editable item in
		// IStaDaemonConfig interface must be committed.
		public void Save ()
		{
			try
			{
				if (IsOptionModified ())
					WriteStaDaemonOption ();
			}
			catch (SystemException except)
			{
				staDaemonOption = (StaDaemonOption) staDaemonOptionCache.Clone ();
				throw new InvalidStaDaemonConfigFileException (except);
			}

			staDaemonOptionCache = (StaDaemonOption) staDaemonOption.Clone ();
		}

		private static StaDaemonOption CreateStaDaemonOption ()
		{
			StaDaemonOption staDaemonOption;

			// A missing file yields default options and no error. A file that exists but cannot be
			// parsed throws.
			if (File.Exists (staDaemonConfigFile))
				try
				{
					staDaemonOption = ReadStaDaemonOption ();
				}
				catch (SystemException except)
				{
					throw new InvalidStaDaemonConfigFileException (except);
				}
			else
				return new StaDaemonOption ();

			return staDaemonOption;
		}

		private static StaDaemonOption ReadStaDaemonOption ()
		{
			XmlDocument doc = new XmlDocument ();
			// With no resolver, external DTDs and entities are not fetched while loading.
			doc.XmlResolver = null;
			doc.Load (staDaemonConfigFile);
			XmlSerializer serializer = new XmlSerializer (typeof (StaDaemonOption));
			XmlNode node = doc.SelectSingleNode (staDaemonOptionXPath);
			return (StaDaemonOption) serializer.Deserialize (new XmlNodeReader (node));
		}

		/// <summary>
		/// Serialises the options separately and replaces only the inner XML of the StaDaemonOption
		/// node, so the rest of the file is left as it is.
		/// </summary>
		private void WriteStaDaemonOption ()
		{
			MemoryStream stream = new MemoryStream ();
			XmlSerializer serializer = new XmlSerializer (typeof (StaDaemonOption));
			serializer.Serialize (stream, staDaemonOption);
			stream.Position = 0;

			XmlDocument subDoc = new XmlDocument ();
			subDoc.Load (stream);
			XmlDocument doc = new XmlDocument ();
			doc.XmlResolver = null;
			// A missing file, whose defaults were used, is created with the options alone.
			if (File.Exists (staDaemonConfigFile))
				doc.Load (staDaemonConfigFile);
			else
				doc.LoadXml ("<configuration><StaDaemonOption/></configuration>");
			XmlNode node = doc.SelectSingleNode (staDaemonOptionXPath);
			node.InnerXml = subDoc.SelectSingleNode ("StaDaemonOption").InnerXml;
			doc.Save (staDaemonConfigFile);
		}

		/// <summary>
		/// Compares only these five fields against the file. A difference in any other member alone
		/// does not trigger a write.
		/// </summary>
		private bool IsOptionModified ()
		{
			if (!File.Exists (staDaemonConfigFile))
				return true;

			StaDaemonOption staDaemonOption = ReadStaDaemonOption ();

			if (staDaemonOption.StaServiceOption.GpibConfiguration.InterfaceName != this.staDaemonOption.StaServiceOption.GpibConfiguration.InterfaceName)
				return true;

			if (staDaemonOption.StaServiceOption.GpibConfiguration.DeviceAddress != this.staDaemonOption.StaServiceOption.GpibConfiguration.DeviceAddress)
				return true;

			if (staDaemonOption.StaServiceOption.LineState != this.staDaemonOption.StaServiceOption.LineState)
				return true;

			if (staDaemonOption.StaServiceOption.DepotLocation.Path != this.staDaemonOption.StaServiceOption.DepotLocation.Path)
				return true;

			if (staDaemonOption.StaServiceOption.ModelInfo.ModelName != this.staDaemonOption.StaServiceOption.ModelInfo.ModelName)
				return true;

			return false;
		}
	}
}
