/*
 * Clears the stored last-tab preference on every call. It then resumes the previously active state
 * if it is one of six prefitting states, otherwise starts at personal data, and supplies
 * prefitting command handlers.
 */
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// The open fit main presenter for prefitting.
    /// </summary>
    public class PrefittingMainPresenter : MainPresenter
    {
        public override string GetInitialStateId(string previouslyActiveStateId)
        {
            // New options are available (it was never executed before, so do it once)
            Session.Preferences.Data.LastTab.Clear();

            var initStateId = "statePersonalData";
            // A null or empty id, or any unlisted id such as stateAmplification, leaves the start
            // at statePersonalData.
            if (!string.IsNullOrEmpty(previouslyActiveStateId))
            {
                switch (previouslyActiveStateId)
                {
                    case "statePersonalData":
                    case "stateAudiogram":
                    case "stateLifestyleProfile":
                    case "stateHearingInstrumentType":
                    case "stateAcoustics":
                    case "stateSaveAndQuitPrefitting":
                        initStateId = previouslyActiveStateId;
                        break;
                }
            }
            return initStateId;
        }

        protected override BaseCommandHandlers CreateCommandHandlersInstance()
        {
            return new PrefittingCommandHandlers(this);
        }
    }
}
