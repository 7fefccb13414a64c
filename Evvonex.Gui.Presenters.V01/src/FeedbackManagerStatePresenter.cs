/*
 * Sets up the feedback manager screen for the active program's feedback: it adds one feedback
 * manager page and serves each side's response graph from that feedback.
 */
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Tokens = Evvonex.Gui.Common.Tokens;

namespace Evvonex.Gui.Presenters.V01
{
	public class FeedbackManagerStatePresenter : FrameGraphsProgramsStatePresenter
	{
		private IFeedback _feedback;

		protected override void DoInitialize()
		{
			// Assigned before base.DoInitialize, so it is already set for any AddPages or
			// GetBLResponseGraph call made during the base setup.
			_feedback = Session.Fitting.Slots.Active.Feedback;
			base.DoInitialize();
			programs.AllowLinkButton = false;
			programs.AllowMoreButtons = true;
		}

		protected override void AddPages()
		{
			this.AddPage<FeedbackManagerPagePresenter>(Tokens.NAV_FBM);
		}

		protected override IResponseGraph GetBLResponseGraph(Side side)
		{
			return _feedback[side].Graph;
		}
	}
}
