/*
 * Picks the first fitting state from the previously active state and the session, and supplies
 * fitting command handlers. In a fitting session it first sets the visibility of the logging,
 * learning, frequency compression, instrument features, performance category and program
 * assignment state commands from session data and the family flag.
 */
using Evvonex.Gui.BLFacade;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    ///     The open fit main presenter for fitting.
    /// </summary>
    public class FittingMainPresenter : MainPresenter
    {
        /// <summary>
        /// Easyfit states map to their non-easyfit counterparts, and easyfit save-and-quit maps to
        /// the fitting or prefitting variant by session state. Any other previous state gets the
        /// fitting default. Outside a fitting session that case stays at statePersonalData.
        /// </summary>
        public override string GetInitialStateId(string previouslyActiveStateId)
        {
            string initStateId = "statePersonalData";
            bool isFlexFamily = Session.Data.IsFlexFamily;

            if (Session.Data.SessionState == SessionState.Fitting)
            {
                Context.ActionManager.GetCommand<SimpleCommand>("stateDataLogging").Visible = Session.Fitting.Logging.Data.DisplayLoggingVisible;
                Context.ActionManager.GetCommand<SimpleCommand>("stateDataLearning").Visible = Session.Fitting.Logging.Learning.Data.DisplayLearningVisible;
                Context.ActionManager.GetCommand<SimpleCommand>("stateFrequencyCompression").Visible = Session.Fitting.Data.DisplayFrequencyCompressionVisible;
                Context.ActionManager.GetCommand<SimpleCommand>("stateInstrumentFeatures").Visible = Session.Fitting.Data.DisplayInstrumentFeaturesVisible;
                Context.ActionManager.GetCommand<SimpleCommand>("statePerformanceCategory").Visible = isFlexFamily;
                Context.ActionManager.GetCommand<SimpleCommand>("stateProgramAssignment").Visible = !isFlexFamily;
            }
            // If we change modes while fitting, we want to stay on the same page
            if (previouslyActiveStateId == "stateEasyFitAmplification")
            {
                initStateId = "stateAmplification";
            }
            else if (previouslyActiveStateId == "stateEasyFitPerformanceCategory")
            {
                initStateId = "statePerformanceCategory";
            }
            else if (previouslyActiveStateId == "stateEasyFitProgramAssignment")
            {
                initStateId = "stateProgramAssignment";
            }
            else if (previouslyActiveStateId == "stateEasyFitSaveAndQuitFitting")
            {
                if (Session.Data.SessionState == SessionState.Fitting)
                {
                    initStateId = "stateSaveAndQuitFitting";
                }
                else
                {
                    // A session that is not in the fitting state goes to the prefitting
                    // save-and-quit state.
                    initStateId = "stateSaveAndQuitPrefitting";
                }
            }
            else
            {
                if (Session.Data.SessionState == SessionState.Fitting)
                {
                    initStateId = isFlexFamily ? "statePerformanceCategory" : "stateAmplification";
                    // Logging data takes priority over a pending learning. For example, a non-flex
                    // family with night logging data and a pending learning starts at
                    // stateDataLogging, not stateAmplification.
                    if (Session.Fitting.Logging[WearingPeriod.Day].HasData || Session.Fitting.Logging[WearingPeriod.Night].HasData)
                    {
                        initStateId = "stateDataLogging";
                    }
                    else if (Session.Fitting.Logging.Learning.Data.IsPending)
                    {
                        initStateId = "stateDataLearning";
                    }
                }
            }
            return initStateId;
        }

        protected override BaseCommandHandlers CreateCommandHandlersInstance()
        {
            return new FittingCommandHandlers(this);
        }
    }
}
