// The view of the dialog that asks for the programming device when the one chosen is not found: the generic view with its message
// (MSG_NO_PROGRAMMING_DEVICE) above the programming-device choice.
using Evvonex.Gui.Presenters;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Views.V01
{
	public class NoProgrammingDeviceDialogView : GenericView
	{
		public NoProgrammingDeviceDialogView(Presenter presenter) : base(presenter) => ((ILabel)FindControl("lblMessage")).Token = new Token("MSG_NO_PROGRAMMING_DEVICE");
	}
}
