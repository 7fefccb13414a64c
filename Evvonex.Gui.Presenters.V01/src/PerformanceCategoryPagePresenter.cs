/*
 * Reuses the program-assignment page and, after base activation, gives its select-new label the
 * performance-category token.
 */
using Evvonex.Gui.Common;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public class PerformanceCategoryPagePresenter : ProgramAssignmentPagePresenter
    {
        public ILabel SelectNewLabel;

        protected override void OnActivate()
        {
            base.OnActivate();
            SelectNewLabel.Token = Tokens.LBL_PROGASSIGN_NEW_PERFCAT;
        }
    }
}
