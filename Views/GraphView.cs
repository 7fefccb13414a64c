// The view of a graph presenter: the generic view (with its audio graph) that keeps what it was configured for (the side of the graph).
using Evvonex.Gui.Presenters;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Views.V01
{
	public class GraphView : GenericView, IGraphView
	{
		public GraphView(Presenter presenter) : base(presenter) { }
		public object Configuration { get; private set; }
		public void Configure(object configuration) => Configuration = configuration;
	}
}
