/*
 * Declares the handler signature for events that carry a path in PathEventArgs.
 */
namespace Agilent.B1500.StaDaemon
{
    public delegate void PathEventHandler(object sender, PathEventArgs e);
}
