/*
 * Remote-fit flow page that shows the current state's actions in a single label and creates no
 * child info presenters.
 */
using System;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
	public class BaseRemFitPagePresenter : FlowControlPagePresenter
	{
        public ILabel lblAction;

        protected internal override void UpdateControls()
        {
            #region Action (Standard behaviour)
            // Both Text and Token are cleared first, so the label stays empty when there is no
            // state information or the state is "StMain.ErrorRemFit".
            lblAction.Text = null;
            lblAction.Token = null;

            if (StateInformation != null && StateId != "StMain.ErrorRemFit")
            {
                foreach (var actionBand in StateInformation.InformationList)
                {
                    // The first action name becomes the token and each later one is merged onto it
                    // with a new line; for example, actions A, B and C end up as A, B and C on
                    // three lines.
                    if (!lblAction.Token.HasValue)
                    {
                        lblAction.Token = actionBand.Name;
                    }
                    else
                    {
                        lblAction.Token = Token.MergeWithNewLine(lblAction.Token.Value, actionBand.Name.Value);
                    }
                }
            }
            #endregion
        }

        protected override FlowStateInfoPresenter CreateFlowStateInfoPresenter(string mappingViewName)
        {
            return null;
        }


		protected RemFitDialogPresenter Parent
		{
			// The cast throws InvalidCastException if the parent is not a RemFitDialogPresenter.
			get { return (RemFitDialogPresenter)base.Parent; }
		}
	}
}
