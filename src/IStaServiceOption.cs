/*
 * Adds an online or offline line state to the GPIB, depot and model settings.
 */
namespace Agilent.B1500.StaDaemon
{
	public interface IStaServiceOption :
        IGpibConfiguration,
        IDepotLocation,
        IModelInfo
    {
        LineState LineState
        {
			get;
			set;            
		}
	}
}
