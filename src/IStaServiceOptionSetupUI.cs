/*
 * Setup contract for editing the online or offline line state, with load and commit events.
 */
namespace Agilent.B1500.StaDaemon
{
    using System;
    using System.Windows.Forms;

	public interface IStaServiceOptionSetupUI
    {
        LineState LineState
        {
            get;
            set;
        }

        event EventHandler Loaded;

        event EventHandler Committed;
    }
}
