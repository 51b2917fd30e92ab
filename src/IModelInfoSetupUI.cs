/*
 * Setup contract for choosing the model name from a list the caller supplies, with load and commit
 * events.
 */
namespace Agilent.B1500.StaDaemon
{
    using System;
    using System.Windows.Forms;

	public interface IModelInfoSetupUI
    {
		string ModelName
        {
			get;
			set;
		}

		void SetModelNameList(string[] models);

		event EventHandler Loaded;

		event EventHandler Committed;
	}
}
