/*
 * Declares a state presenter that adds no members to BaseStatePresenter.
 */
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Reports.V01;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
	public class ReportViewerStatePresenter : BaseStatePresenter
	{
	}
}
