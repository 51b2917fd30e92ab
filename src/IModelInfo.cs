/*
 * Holds a model name as a read-write setting.
 */
namespace Agilent.B1500.StaDaemon
{
	public interface IModelInfo
    {
		string ModelName
        {
			get;
			set;
		}
    }
}
