/*
 * Extends the hearing-instrument-and-graph page so the instrument picture reflects the selected
 * acoustic options and the graphs redraw whenever acoustics change. While the page is active it
 * subscribes to the acoustics NodeChanged event of each side available in the session. Every
 * change then refreshes the images, refreshes the graph states and redraws each existing graph.
 * OnDeactivate removes the subscriptions.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Presenters;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
	public abstract class BaseHIWithAcousticsAndGraphPagePresenter : BaseHIAndGraphPagePresenter
	{

        /// <summary>
        /// A session that is an ISelection supplies the graph from its selected side; any other
        /// session is cast to ISession, so a session that is neither throws InvalidCastException
        /// here.
        /// </summary>
        protected override IResponseGraph GetBLResponseGraph(Side side)
        {
            if (Session is ISelection)
            {
                return ((ISelection)Session)[side].Graph;
            }
            return ((ISession)Session)[side].Acoustics.Graph;
        }

		protected override void OnActivate()
		{
			base.OnActivate();
			// Subscribe on node changes and update count.
			var allSides = Session.AvailableSides;
			foreach (Side allSide in allSides)
			{
				Session[allSide].Acoustics.NodeChanged += Acoustics_NodeChanged;
			}
			// Running the handler once with a null sender makes the page show the current
			// acoustics at once instead of waiting for the first change.
			Acoustics_NodeChanged(null, EventArgs.Empty);
		}
        
		protected override void OnDeactivate()
		{
			// Unsubscribe on notify event.
			var allSides = Session.AvailableSides;
			foreach (Side allSide in allSides)
			{
				Session[allSide].Acoustics.NodeChanged -= Acoustics_NodeChanged;
			}
			base.OnDeactivate();
		}

        protected override string GetHIImagePath(Side side)
        {
            // Stays null for a side that is not available in the session, and the view then
            // receives no image for that side.
            string relativeImagePath = null;

            // Check whether the hi page has side participation.
            if (Session.AvailableSides.Contains((Sides)side))
            {
                var currentAcoustics = Session[side].Acoustics.Data.Current;
                var optionIds = new System.Collections.Specialized.StringCollection();
                // Only the value token of each current acoustics entry is used, and its Id is
                // added to the option list for the image lookup; the keys are ignored.
                foreach (KeyValuePair<Token, Token> current in currentAcoustics)
                {
                    optionIds.Add(current.Value.Id);
                }

                relativeImagePath = Context.SapphireResourceService.GetAcousticalOptionImagePath(Session[side].Instrument.Data.MarketingName.Id, side, optionIds);
            }
            return relativeImagePath;
        }

		private void Acoustics_NodeChanged(/* VARIATION POINT x/09 */ object sender, EventArgs e)
		{
			/* END VARIATION POINT x/09 */
			RefreshHIImages();
			RefreshGraphStates();
			var allSides = Sides.Both;
			// A graph slot holds null when CreateGraphPresenter returned null for that side, so
			// only existing graphs are redrawn.
			foreach (Side allSide in allSides)
			{
				/* VARIATION POINT x/12 */
				if( Graphs[ allSide ] != null )
				{
					Graphs[ allSide ].Refresh();
				}
				/* END VARIATION POINT x/12 */
			}
		}
	}
}
