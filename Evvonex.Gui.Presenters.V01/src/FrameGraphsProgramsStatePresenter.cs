using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// A frame state with the program buttons and one response graph per side ("graphLeft",
    /// "graphRight"). Derived states add their pages in AddPages and name the business-layer graph
    /// each side shows.
    /// </summary>
    public abstract class FrameGraphsProgramsStatePresenter : FrameProgramsStatePresenter
    {
        private readonly Dictionary<Side, ResponseGraphPresenter> _graphs = new Dictionary<Side, ResponseGraphPresenter>
        {
            { Side.Left, null },
            { Side.Right, null }
        };

        protected FrameGraphsProgramsStatePresenter()
        {
        }

        protected FrameGraphsProgramsStatePresenter(bool showSubNavigation)
            : base(showSubNavigation)
        {
        }

        /// <summary>
        /// The graph of each side; a side the session does not have keeps a null entry.
        /// </summary>
        protected IDictionary<Side, ResponseGraphPresenter> Graphs
        {
            get { return _graphs; }
        }

        /// <summary>
        /// Gets the business-layer response graph shown for the given side.
        /// </summary>
        protected abstract IResponseGraph GetBLResponseGraph(Side side);

        /// <summary>
        /// Adds the pages of this state; called during initialization, after the graphs exist.
        /// </summary>
        protected virtual void AddPages()
        {
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();

            foreach (Side side in Session.AvailableSides)
            {
                var graph = PresenterProvider.CreatePresenter<ResponseGraphPresenter>(this, "graph" + side);
                graph.Configure(side, GetBLResponseGraph(side));
                graph.Initialize();
                _graphs[side] = graph;
            }

            AddPages();
            ActivateInitialPage();
        }

        protected override void DoDisposeManagedResources()
        {
            foreach (Side side in Sides.Both)
            {
                var graph = _graphs[side];
                DisposeSafely(ref graph);
                _graphs[side] = null;
            }

            base.DoDisposeManagedResources();
        }
    }
}
