/*
 * Sets up the save-and-quit step with one page and always reports uncommitted changes.
 */
using Tokens = Evvonex.Gui.Common.Tokens;

namespace Evvonex.Gui.Presenters.V01
{
	public class SaveAndQuitFittingStatePresenter : FrameStatePresenter
	{
		protected override void DoInitialize()
		{
			base.DoInitialize();
			this.AddPage<SaveAndQuitFittingPagePresenter>(Tokens.NAV_SAVE_QUIT);
			ActivateInitialPage();
		}

		public override bool HasUncommittedChanges => true;

		/// <summary>
		/// PagePresenters[0] is the page added in DoInitialize; committing calls its
		/// UpdateCommentInBL and always returns true.
		/// </summary>
		public override bool CommitChanges()
		{
			((SaveAndQuitFittingPagePresenter)PagePresenters[0]).UpdateCommentInBL();
			return true;
		}
	}
}
