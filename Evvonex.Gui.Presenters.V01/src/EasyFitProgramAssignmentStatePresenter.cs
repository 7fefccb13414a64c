/*
 * Shows the user program page, and a technical program page only when the fitting has at least one
 * technical slot, then activates the initial page. Each created page receives its index as
 * ProgramPage, so 0 is user programs and 1 is technical.
 */
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
    public class EasyFitProgramAssignmentStatePresenter : FrameStatePresenter
    {
        protected override void DoInitialize()
        {
            base.DoInitialize();

            AddPage<EasyFitProgramAssignmentPagePresenter>(Tokens.NAV_SUB_EASY_USER_PROGRAMS);

            if (Session.Fitting.Slots.Data.GetSlotList(SlotGroup.Technical).Count > 0)
            {
                AddPage<EasyFitProgramAssignmentPagePresenter>(Tokens.NAV_SUB_EASY_TECHNICAL_PROGRAMS);
            }

            ActivateInitialPage();
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other page type.
        /// </summary>
        protected override void OnPagePresenterCreated(BasePagePresenter presenter, int index)
        {
            var p = (EasyFitProgramAssignmentPagePresenter)presenter;
            p.ProgramPage = index;
        }
    }
}
