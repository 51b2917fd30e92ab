/*
 * Declares the handler signature for events that report an exception through ExceptionEventArgs.
 */
namespace Agilent.B1500.StaDaemon
{
    public delegate void ExceptionEventHandler(object sender, ExceptionEventArgs args);
}
