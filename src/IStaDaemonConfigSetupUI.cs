/*
 * Setup contract that exposes only a Committed event.
 */
namespace Agilent.B1500.StaDaemon
{
    using System;
    using System.Windows.Forms;

	public interface IStaDaemonConfigSetupUI
    {
		event EventHandler Committed;
	}
}
