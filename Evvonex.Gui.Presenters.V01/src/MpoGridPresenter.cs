/*
 * Declares a grid presenter that adds no members to BaseGridPresenter.
 */
#region

using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Vcl.Common;

#endregion

namespace Evvonex.Gui.Presenters.V01
{
    public class MpoGridPresenter : BaseGridPresenter
    {
    }
}
