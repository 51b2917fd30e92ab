/*
 * Declares the handler signature for wizard state events carrying WizardStateEventArgs.
 */
namespace Agilent.B1500.StaDaemon
{
    public delegate void WizardStateEventHandler(object sender, WizardStateEventArgs e);
}
