/*
 * Sets up a pre-fitting step with a single HITypeInfoPagePresenter page, activated as soon as it
 * is added.
 */
using Tokens = Evvonex.Gui.Common.Tokens;

namespace Evvonex.Gui.Presenters.V01
{
	public class HITypeStatePresenter : PreFittingStatePresenter
	{
		protected override void DoInitialize()
		{
			base.DoInitialize();
			this.AddPage<HITypeInfoPagePresenter>(Tokens.NAV_HI_TYPE);
			ActivateInitialPage();
		}
	}
}
