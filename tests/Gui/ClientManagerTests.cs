using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Evvonex.Vcl.Common;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>G2: the client manager reached from the start: a client made in the editor (a cancel with unsaved changes asks first;
	/// the editor opens again in the same session) is opened for a new fitting; its saved session, listed below it, is opened by a
	/// double click and deleted once confirmed; the client's audiogram is printed.</summary>
	public class ClientManagerTests
	{
		/// <summary>The sessions of the selected client, listed below the client list.</summary>
		private static DataGridView Sessions() => (DataGridView)Program.MainWindow.Controls.Find("grdCustomerListChildren", true).First();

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
				ui.On("ClientEditorDialogPresenter", editor => Ui.Click(editor, "btnCancel"));
				((Button)page.EditClientButton).PerformClick();
				Assert.Equal("ClientEditorDialogPresenter", ui.Shown.Last());

				((Button)state.btnStartNewFitting).PerformClick();
				Program.Context.RunIdleActions();
				Assert.Equal("PrefittingMainPresenter", Program.MainPresenter.GetType().Name);
				using (var session = Program.Context.GetActiveSession<ISession>())
					Assert.Equal("Berg", session.Client.Data.LastName);

				// saved without quitting (the toolbar's Save quits: the program ends)
				Assert.True(Program.Context.ActionManager.GetCommand<ComplexCommand>("SaveOnly").Execute());
				StartTests.Click("ClientManager");
				var sessions = Sessions();
				Assert.Equal(1, sessions.Rows.Count);
				sessions.CurrentCell = sessions.Rows[0].Cells[0];
				typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sessions, new object[] { new DataGridViewCellEventArgs(0, 0) });
				Program.Context.RunIdleActions();
				Assert.Equal("PrefittingMainPresenter", Program.MainPresenter.GetType().Name);

				StartTests.Click("ClientManager");
				sessions = Sessions();
				sessions.CurrentCell = sessions.Rows[0].Cells[0];
				ui.On("DeleteSessionConfirmationDialogPresenter", confirmation => Ui.Click(confirmation, "btnOK"));
				StartTests.Click("DELETE_SESSION");
				Assert.Equal("DeleteSessionConfirmationDialogPresenter", ui.Shown.Last());
				Assert.Equal(0, sessions.Rows.Count);

				StartTests.Click("PRINT_AUDIOGRAM");
				Assert.Equal("Print", ui.Shown.Last());
			});
		}
	}
}
