/*
 * Sets up the program features screen: after the base setup it hides the program link button,
 * allows more program buttons, adds the single features page and activates it.
 */
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Tokens = Evvonex.Gui.Common.Tokens;

namespace Evvonex.Gui.Presenters.V01
{
	public class ProgramFeaturesStatePresenter : FrameProgramsStatePresenter
	{
		protected override void DoInitialize()
		{
			base.DoInitialize();

			programs.AllowLinkButton = false;
			programs.AllowMoreButtons = true;
			this.AddPage<ProgramFeaturesPagePresenter>(Tokens.NAV_FEATURES);
			ActivateInitialPage();
		}
	}
}
