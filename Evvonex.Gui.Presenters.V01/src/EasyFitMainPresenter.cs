/*
 * When activated during a fitting session, applies a pending manual learning, limited to the sides
 * that are both available and selected. It also chooses the first easyfit state from the family
 * flag and the previously active state, shows the matching state commands, and supplies easyfit
 * command handlers.
 */
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    ///     The easyfit main presenter.
    /// </summary>
    public class EasyFitMainPresenter : MainPresenter
    {
        /// <summary>
        ///     Called when the presenter is activated.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();

            //After a learning is pending, applying the pending learning automatically
            if (Session.SessionState == SessionState.Fitting)
            {
                var learningData = Session.Fitting.Logging.Learning.Data;

                if (learningData.IsPending)
                {
                    var availableSides = learningData.GetAvailableSides(LearningType.Manual);
                    var selectedSides = learningData.GetSelectedSides(LearningType.Manual);
                    // The bitwise AND keeps only sides found in both sets; for example, only Left
                    // available with both sides selected applies the learning to Left only.
                    learningData.SetSelectedSides(LearningType.Manual, availableSides & selectedSides);
                    learningData.ApplySelectedLearning();
                }
            }
        }

        /// <summary>
        /// Shows the performance-category state command for the flex family and the
        /// program-assignment one otherwise. The default is performance category for flex and
        /// amplification otherwise. Arriving from one of the listed non-easyfit states changes the
        /// non-flex choice to program assignment. Arriving from save-and-quit, options or end
        /// session overrides everything.
        /// </summary>
        public override string GetInitialStateId(string previouslyActiveStateId)
        {
            bool isFlexFamily = Session.Data.IsFlexFamily;
            Context.ActionManager.GetCommand<SimpleCommand>("stateEasyFitPerformanceCategory").Visible = isFlexFamily;
            Context.ActionManager.GetCommand<SimpleCommand>("stateEasyFitProgramAssignment").Visible = !isFlexFamily;
            string initStateId = isFlexFamily ? "stateEasyFitPerformanceCategory" : "stateEasyFitAmplification";
            if (previouslyActiveStateId == "statePersonalData" ||
                previouslyActiveStateId == "stateAudiogram" ||
                previouslyActiveStateId == "stateLifestyleProfile" ||
                previouslyActiveStateId == "stateHearingInstrumentType" ||
                previouslyActiveStateId == "stateAcoustics" ||
                previouslyActiveStateId == "statePerformanceCategory" ||
                previouslyActiveStateId == "stateProgramAssignment" ||
                previouslyActiveStateId == "stateClient" ||
                previouslyActiveStateId == "statePrograms")
            {
                // Example: a non-flex family arriving from stateAudiogram starts at
                // stateEasyFitProgramAssignment instead of amplification.
                initStateId = isFlexFamily ? "stateEasyFitPerformanceCategory" : "stateEasyFitProgramAssignment";
            }

            // Go to save and quit fitting view if finish was previously selected
            if (previouslyActiveStateId == "stateSaveAndQuitFitting" ||
                previouslyActiveStateId == "stateOptions" ||
                previouslyActiveStateId == "stateEndSession")
            {
                // Force show save and quit dialog
                initStateId = "stateEasyFitSaveAndQuitFitting";
            }
            return initStateId;
        }

        protected override BaseCommandHandlers CreateCommandHandlersInstance()
        {
            return new EasyFitCommandHandlers(this);
        }
    }
}
