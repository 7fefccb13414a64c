using System.Windows.Forms;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Gui.Views.V01;
using MessageBoxIcon = Evvonex.Gui.Views.V01.Types.MessageBoxIcon;
using Xunit;

namespace Evvonex.Tests.Vcl
{
	public class MessageBoxDialogTests
	{
		[Fact]
		public void MessageBoxOpensThroughTheProviderBoundToItsViewAndItsTriggerRunsItsHandler()
		{
			ViewFactory.Register();
			using (var dialog = PresenterProvider.CreateAndInitializePresenter<MessageBoxDialogPresenter>("MessageBoxDialogPresenter", new SapphireContext()))
			{
				// The fields are the view's controls, and the presenter's own DoInitialize has run on them.
				Assert.Same(dialog.View.FindControl("btnButton1"), dialog.btnButton1);
				Assert.IsAssignableFrom<Button>(dialog.btnButton1);
				Assert.False(dialog.btnButton1.Enabled);
				dialog.Icon = MessageBoxIcon.Question;
				Assert.Equal(MessageBoxIcon.Question, dialog.Icon);

				dialog.lblMessage.Token = Tokens.MSG_AUDIOGRAM_NEW_AVAILABLE;
				dialog.btnButton1.Token = Tokens.BTN_YES;
				dialog.btnButton1.Enabled = true;
				var window = (Form)dialog.CreateDialogViewContainer();
				window.Shown += (s, e) => ((Button)dialog.btnButton1).PerformClick();
				dialog.Show();

				// The click ran the presenter's handler: the dialog closed with the trigger's token.
				Assert.Equal(Tokens.BTN_YES, dialog.DialogResult);
				Assert.False(window.Visible);
			}
		}
	}
}
