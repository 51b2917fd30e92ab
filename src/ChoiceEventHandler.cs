/*
 * Declares the handler signature for events that carry a ChoiceEventArgs payload.
 */
namespace Agilent.B1500.StaDaemon
{
    public delegate void ChoiceEventHandler(object sender, ChoiceEventArgs e);
}
