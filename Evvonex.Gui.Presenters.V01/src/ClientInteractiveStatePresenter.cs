/*
 * Shows the client-interactive page with per-side graphs taken from the session's
 * client-interactive data, and mirrors curve selections from the page into those graphs. Program
 * linking is allowed and extra program buttons are not.
 */
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Vcl.Common;
using Evvonex.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public class ClientInteractiveStatePresenter : FrameGraphsProgramsStatePresenter
    {
        private ClientInteractivePagePresenter _pagePresenter;

        protected override void DoInitialize()
        {
            base.DoInitialize();

            _pagePresenter.CurveSelectionChanged += PagePresenter_CurveSelectionChanged;

            programs.AllowLinkButton = true;
            programs.AllowMoreButtons = false;
        }

        protected override void AddPages()
        {
            _pagePresenter = AddPage<ClientInteractivePagePresenter>(Tokens.NAV_CI, true);
        }

        /// <summary>
        /// Each side's graph comes from that side's client-interactive data.
        /// </summary>
        protected override IResponseGraph GetBLResponseGraph(Side side)
        {
            return Session.Fitting.ClientInteractive[side].Graph;
        }

        /// <summary>
        /// Sends the event's bounds to the graph of each listed side, skipping sides that have no
        /// graph.
        /// </summary>
        void PagePresenter_CurveSelectionChanged(object sender, CurveSelectionChangedEventArgs e)
        {
            var avSides = e.Sides;
            foreach (Side side in avSides)
            {
                if (Graphs[side] != null)
                {
                    Graphs[side].UpdateSelectionData(e.SelectionBounds);
                }
            }
        }
    }
}
