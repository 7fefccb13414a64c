using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Vcl.Common.Dynamic;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Base for pages that show a hearing-instrument image and a response graph for each side;
    /// subclasses supply the graph presenters and the business-layer graph per side.
    /// </summary>
    public abstract class BaseHIAndGraphPagePresenter : BasePagePresenter
    {
        private readonly Dictionary<Side, BaseResponseGraphPresenter> _graphs = new Dictionary<Side, BaseResponseGraphPresenter>();
        private ISessionLight _sessionLight;
        private BaseResponseGraphPresenter _graphRight, _graphLeft;


        public BaseHIAndGraphPagePresenter() { }

        protected abstract BaseResponseGraphPresenter CreateGraphPresenter(String mappingViewName);
        protected abstract IResponseGraph GetBLResponseGraph(Side side);

        public void Configure(ISessionLight sessionLight)
        {
            _sessionLight = sessionLight;
        }

        /// <summary>
        /// Gets the session of the BaseHIAndGraphPagePresenter.
        /// </summary>
        protected ISessionLight Session
        {
            // A session handed to Configure takes precedence; without one the page falls back to
            // the session of the base presenter.
            get { return _sessionLight ?? (ISessionLight)base.Session; }
        }

        protected IDictionary<Side, BaseResponseGraphPresenter> Graphs
        {
            get { return _graphs; }
        }

        /// <summary>
        /// Override this method to configure the graph of a side after 
        /// creation and before Initialize. Per default no additional
        /// settings are applied.
        /// </summary>
        protected virtual void ConfigureGraph(Side side)
        {
        }

        /// <summary>
        /// Actualizes the children / content of this instance.
        /// <br />
        /// Executes the actualization of the underlying Hearing Instrument and shows
        /// this set in the user interface.
        /// </summary>
        protected override void OnActivate(/* VARIATION POINT x/00 */)
        {
            // Images and graph states are refreshed before the base activation runs, so the view
            // already holds current data when activation completes.
            RefreshHIImages();
            RefreshGraphStates();
            base.OnActivate();
        }

        /// <summary>
        /// When this returns false for a side, RefreshHIImage passes a null path to the view for
        /// that side.
        /// </summary>
        protected virtual bool ShouldDisplaySide(Side side) { return true; }

        /// <summary>
        /// Retrieves and refreshes the image path for the given side from the hearing instrument node.
        /// </summary>
        /// <param name="side">The side that is the target for the method.</param>
        protected void RefreshHIImage(Side side)
        {
            string relativeImagePath = null;
            if( ShouldDisplaySide(side) )
            {
                relativeImagePath = GetHIImagePath(side);
            }
            ((IHearingInstrumentView)View).UpdateHIImageAsFilePath(side, relativeImagePath);
        }

        protected virtual string GetHIImagePath(Side side)
        {
            // Throws if the side's instrument or marketing name is missing, so overrides that may
            // meet a side without an instrument have to check first.
            return Context.SapphireResourceService.GetHIWithDefaultAcousticsImagePath(Session[side].Instrument.Data.MarketingName.Id, side);
        }

        /// <summary>
        /// To keep the UI up to date it should be possible to trigger an update action.
        /// </summary>
        protected void RefreshHIImages()
        {
            // Refresh left and right HI images:
            var side = Sides.Both;
            foreach (Side s in side)
            {
                RefreshHIImage(s);
            }
        }

        protected void RefreshGraphStates()
        {
            var side = Sides.Both;
            foreach (Side s in side)
            {
                RefreshGraphState(s);
            }
        }

        /// <summary>
        /// Retrieves and refreshes the current graph state for the given graph the hearing instrument node.
        /// </summary>
        /// <param name="side">The side of the graph.</param>
        protected virtual void RefreshGraphState(/* VARIATION POINT x/05 */ Side side) { }

		protected override void DoInitialize()
		{
			using(Log.GetIndenter("DoInitialize()"))
			{
				// Graphs are only built while either one is missing, so calling DoInitialize again
				// does not replace presenters that already exist.
				if ( (_graphRight == null) || (_graphLeft == null) )
				{
					// CreateGraphPresenter may return null; that side is then skipped below, and
					// later lookups in Graphs for that side return null.
					Graphs[ Side.Left ] = _graphLeft = CreateGraphPresenter("graphLeft");
					Graphs[ Side.Right ] = _graphRight = CreateGraphPresenter("graphRight");
					foreach( Side side in Sides.Both )
					{
						if( Graphs[side] != null )
						{
							/* VARIATION POINT x/06 */
							Graphs[ side ].Configure( side, GetBLResponseGraph( side ) );
							// Every graph starts with a Y range of -10 to 85, set before
							// ConfigureGraph runs so that an override can still change it.
							Graphs[ side ].audioGraph.MinY = -10;
							Graphs[ side ].audioGraph.MaxY = 85;
							if( Graphs[ side ] is ResponseGraphPresenter )
							{
								( (ResponseGraphPresenter)Graphs[ side ] ).UpdateOnResponseType( ResponseType.PureTone );
							}
							/* END VARIATION POINT x/06 */

							ConfigureGraph( side );
							// Initialize runs last, after Configure and ConfigureGraph, so the
							// graph starts up with its final settings.
							Graphs[ side ].Initialize();
						}
					}
				}
			/* VARIATION POINT x/N1 */
			((IHIAndGraphView)View).Configure();
			/* END VARIATION POINT x/N1 */
			
			base.DoInitialize();
			}
		}

        /// <summary>
        /// Releases the managed resources of the BaseHIAndGraphPagePresenter.
        /// </summary>
        protected override void DoDisposeManagedResources()
        {
            // Disposing through the fields also sets them to null; the Graphs dictionary keeps its
            // references to the disposed presenters.
            DisposeSafely(ref _graphLeft);
            DisposeSafely(ref _graphRight);
            base.DoDisposeManagedResources();
        }
    }
}
