/*
 * Dialog contract for editing the depot path, with a modal show, a hide, and load, commit and
 * cancel events.
 */
namespace Agilent.B1500.StaDaemon
{
    using System;
    using System.Windows.Forms;

	public interface IDepotLocationSetupUI
    {
		string Path
        {
			get;
			set;
		}

		DialogResult ShowDialog();

		void HideDialog();

		event EventHandler Loaded;

		event EventHandler Committed;

		event EventHandler Canceled;
	}
}
