/*
 * Holds a model name that defaults to B1500A, and copies it with Clone.
 */
using System;


namespace Agilent.B1500.StaDaemon
{
	public class ModelInfo : ICloneable
	{
		private const string defaultModelName = "B1500A";

		private string modelName;

		public ModelInfo()
		{
			this.modelName = defaultModelName;
		}

		private ModelInfo(ModelInfo x)
		{
			this.modelName = x.modelName;
		}

		public string ModelName
		{
			get
			{
				return this.modelName;
			}
			set
			{
				// Null restores the default; any other value is trimmed, so " B1500A " is stored
				// as "B1500A". A string of spaces becomes empty, not the default.
				this.modelName = (value != null ? value.Trim() : defaultModelName);
			}
		}

		public object Clone()
		{
			return new ModelInfo(this);
		}
	}
}
