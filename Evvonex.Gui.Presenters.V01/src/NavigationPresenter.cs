using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    ///     Navigation presenter for use by the openfit and prefittingoptions presenters
    /// </summary>
    public class NavigationPresenter : BaseNavigationPresenter
    {
    }
}
