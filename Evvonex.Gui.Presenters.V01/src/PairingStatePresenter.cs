/*
 * Runs pairing as a modal flow whose controller comes from the session's pairing control. Each
 * flow state name is mapped to a page presenter id. In the error state no page is created: the
 * error flag, button label, first state message and its icon are set, and the flow is cancelled.
 * An empty state name also yields no page.
 */
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views;
using Evvonex.Gui.Views.V01.Types;
using Tokens = Evvonex.Gui.Common.Tokens;

namespace Evvonex.Gui.Presenters.V01
{
	public class PairingStatePresenter : BaseModalFlowControlStatePresenter
	{
		private Sides _sides;

		public override bool IsModalDialog(IViewContainer viewContainer)
		{
			return true;
		}

		public Sides Sides
		{
			set
			{
				_sides = value;
			}
		}

		protected override void DoInitialize()
		{
			base.DoInitialize();
		}

		protected override void OnActivate()
		{
			base.OnActivate();
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();
		}

		protected override IFlowController GetFlowController( ISession session )
		{
			return session.Fitting.Controls.Pairing.Data.GetFlowController();
		}

		protected override FlowControlPagePresenter DoCreateFlowPagePresenter(string state, Presenter owner)
		{
			// Error path: it marks the flow as failed and relabels the button, then collects the
			// message before cancelling.
			if( state == "ID_EDPC_ST_ERROR" )
			{
				FlowHasError = true;
				ViewToken = Tokens.LBL_CONTROLS_BTN_START_PAIRING;

				if( FlowController.HasStateInformation )
				{
					// The using block disposes the state information even if reading the message
					// throws.
					using( var stateInformation = FlowController.GetDisposableStateInformation() )
					{
						// Only the first entry is used; with an empty list, MessageToken and
						// MessageIcon keep their earlier values.
						if( stateInformation.InformationList.Count > 0 )
						{
							MessageToken = stateInformation.InformationIdList[0];

							// Success maps to the Information icon, Warning to the Warning icon,
							// and any other type to no icon.
							switch( stateInformation.GetInformationType( MessageToken.Id ) )
							{
								case InformationType.Success:
									MessageIcon = MessageBoxIcon.Information;
									break;
								case InformationType.Warning:
									MessageIcon = MessageBoxIcon.Warning;
									break;
								default:
									MessageIcon = MessageBoxIcon.None;
									break;
							}
						}
					}
				}
				// Cancel runs whether or not state information was available, and returning null
				// means no page is shown for the error state.
				FlowController.Cancel();

				return null;
			}

			// An empty state name yields no page and skips the base implementation.
			if( state == "" )
			{
				return null;
			}

			return base.DoCreateFlowPagePresenter( state, owner );
		}

		protected override void DoConfigureFlowPagePresenter( string state, ref string pagePresenterId, ref string stateInfoPresenterId, ref string dynamicPageName )
		{
			// The three setup states share Pairing1, both detection states share Pairing2, and a
			// successful detection uses Pairing3; any other state leaves every ref argument as
			// passed in, and stateInfoPresenterId and dynamicPageName are never changed here.
			switch( state )
			{
				case "ID_EDPC_ST_DETECTION_DELAY":
					pagePresenterId = "Pairing1PagePresenter";
					break;
				case "ID_EDPC_ST_INITIALIZE_2ND_DETECTION":
					pagePresenterId = "Pairing1PagePresenter";
					break;
				case "ID_EDPC_ST_INITIALIZE":
					pagePresenterId = "Pairing1PagePresenter";
					break;
				case "ID_EDPC_ST_DETECT_FIRST_TIME":
					pagePresenterId = "Pairing2PagePresenter";
					break;
				case "ID_EDPC_ST_DETECT_SECOND_TIME":
					pagePresenterId = "Pairing2PagePresenter";
					break;
				case "ID_EDPC_ST_DETECTION_OK":
					pagePresenterId = "Pairing3PagePresenter";
					break;
			}
		}
	}
}
