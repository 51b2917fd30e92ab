/*
 * Combines all daemon settings and adds a desktop check and saving.
 */
namespace Agilent.B1500.StaDaemon
{
	public interface IStaDaemonConfig :
        IStaServiceOption,
        IGpibConfiguration,
        IDepotLocation,
        IModelInfo
    {
		bool IsDesktop();

		void Save();
	}
}
