/*
 * Adds nothing to SubNavigationPresenter and inherits all of its behavior unchanged.
 */
namespace Evvonex.Gui.Presenters.V01
{
    using Evvonex.Vcl.Common;

    public class SubNavigationListPresenter : SubNavigationPresenter
    {
    }
}
