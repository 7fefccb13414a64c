/*
 * Shows one program assignment page titled for the performance category and activates it; this
 * override does not call the base version, so the parent's user and technical pages are not added.
 */
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
    public class EasyFitPerformanceCategoryStatePresenter : EasyFitProgramAssignmentStatePresenter
    {
        protected override void DoInitialize()
        {
            AddPage<EasyFitProgramAssignmentPagePresenter>(Tokens.NAV_PERFORMANCE_CATEGORY);
            ActivateInitialPage();
        }
    }
}
