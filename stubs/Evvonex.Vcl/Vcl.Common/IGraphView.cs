// Stand-in for Evvonex.Vcl.Common.IGraphView of the GUI framework: the view of a graph presenter.
namespace Evvonex.Vcl.Common
{
	public interface IGraphView
	{
		void Configure(object configuration);
	}
}
