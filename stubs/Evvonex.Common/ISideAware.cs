// Stand-in for Evvonex.Common.ISideAware of the product family's common library: an object that
// belongs to one side.
namespace Evvonex.Common
{
	public interface ISideAware
	{
		Side Side { get; set; }
	}
}
