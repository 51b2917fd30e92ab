/*
 * Holds a depot path as a read-write setting.
 */
namespace Agilent.B1500.StaDaemon
{
	public interface IDepotLocation
    {
		string Path
        {
			get;
			set;
		}
	}
}
