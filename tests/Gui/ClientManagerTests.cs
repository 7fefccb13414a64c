using System.Windows.Forms;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>G2: the client manager reached from the start: a client made in the editor (a cancel with unsaved changes asks first)
	/// is opened for a new fitting.</summary>
	public class ClientManagerTests
	{
		[Fact]
		public void G2_ClientMadeInTheClientManagerIsOpenedForANewFitting()
		{
			StartTests.Started(ui =>
			{
				StartTests.Execute("ClientManager");
				var state = (ClientManagerStatePresenter)Program.MainPresenter.StateMachine.ActiveState;
				var page = (ClientManagerPagePresenter)state.SelectedPagePresenter;
				ui.On("MessageBoxDialogPresenter", box => Ui.Click(box, "btnCancel"))
					.On("ClientEditorDialogPresenter", editor =>
					{
						Ui.Type(editor, "txtFirstName", "Anna");
						Ui.Type(editor, "txtLastName", "Berg");
						Ui.Click(editor, "btnCancel");
						Assert.True(editor.Visible);
						Ui.Click(editor, "btnOK");
					});
				((Button)page.NewClientButton).PerformClick();
				Assert.Equal(new[] { "ClientEditorDialogPresenter", "MessageBoxDialogPresenter" }, ui.Shown);

				((Button)state.btnStartNewFitting).PerformClick();
				Program.Context.RunIdleActions();
				Assert.Equal("PrefittingMainPresenter", Program.MainPresenter.GetType().Name);
				using (var session = Program.Context.GetActiveSession<ISession>())
					Assert.Equal("Berg", session.Client.Data.LastName);
			});
		}
	}
}
