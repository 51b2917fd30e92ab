/*
 * Holds a depot path that is kept trimmed and never null, and can be cloned.
 */
using System;

namespace Agilent.B1500.StaDaemon
{
	public class DepotLocation : IDepotLocation, ICloneable
	{
		string path;

		#region Constructor

		public DepotLocation()
		{
			this.path = string.Empty;
		}

		public DepotLocation(string path)
		{
			// Unlike the Path setter, this constructor rejects null and whitespace-only input; for
			// example, "  " trims to empty and throws ArgumentException.
			if(path == null) {throw new ArgumentNullException();}

			path = path.Trim();

			if(path == string.Empty)
			{
				throw new ArgumentException();
			}

			this.path = path;
		}

		/// <summary>
		/// Used by Clone; it skips validation, so an empty path from the parameterless constructor
		/// copies as is.
		/// </summary>
		private DepotLocation(DepotLocation x)
		{
			this.path = x.path;
		}

		#endregion

		#region IDepotLocation Members

		public string Path
		{
			get {return this.path;}
			set {this.path = (value == null)? string.Empty: value.Trim();}
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			return new DepotLocation(this);
		}

		#endregion
	}
}
