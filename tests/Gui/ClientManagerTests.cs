using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Localization;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Evvonex.Vcl.Common;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>G2: the client manager reached from the start: a client made in the editor (a cancel with unsaved changes asks first;
	/// the editor opens again in the same session) is opened for a new fitting; another client's editor opened in the client manager
	/// during it takes the session over without it; of her sessions saved with a started fitting, listed below her, one is deleted
	/// once confirmed (the confirmation says what it asks), her audiogram is printed, and the other is opened by a double click in the
	/// fitting module, with its saved fitting, which the other client chosen then takes over without it; deleted, he leaves the
	/// title.</summary>
	public class ClientManagerTests
	{
		/// <summary>The sessions of the selected client, listed below the client list.</summary>
		private static DataGridView Sessions() => (DataGridView)Program.MainWindow.Controls.Find("grdCustomerListChildren", true).First();

		[Fact]
		public void G2_ClientMadeInTheClientManagerIsOpenedForANewFitting()
		{
			StartTests.Started(ui =>
			{
				// an audiogram saved at the start, with no client selected: the office holds no client without a number
				using (var session = StartTests.Session())
				{
					StartTests.SaveAudiogramPoint(session);
				}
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
				ui.On("ClientEditorDialogPresenter", editor => { Ui.Type(editor, "txtLastName", "Roos"); Ui.Click(editor, "btnOK"); });
				((Button)page.NewClientButton).PerformClick();
				var clients = (DataGridView)Program.MainWindow.Controls.Find("grdCustomerList", true).First();
				clients.CurrentCell = clients.Rows[0].Cells[0];

				((Button)state.btnStartNewFitting).PerformClick();
				Program.Context.RunIdleActions();
				Assert.Equal("PrefittingMainPresenter", Program.MainPresenter.GetType().Name);
				using (var session = Program.Context.GetActiveSession<ISession>())
					Assert.Equal("Berg", session.Client.Data.LastName);

				// a fitting started and saved twice without quitting (the toolbar's Save quits: the program ends)
				ui.On("HIDetectionStatePresenter", detection => Ui.Click(detection, "btnApply")).On("HIDetectionStatePresenter", detection => Ui.Click(detection, "btnApply"));
				StartTests.Execute("Detection");
				StartTests.Execute("StartOrReinitializeFitting");
				var loudSounds = StartTests.Session().Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Left]["LoudSounds"].Data;
				using (Program.Context.ActionManager.GetUndoableActionScope(new Token("UNDO_INCREASE_GAIN")))
					loudSounds.Increase();
				// the client manager opened and left with no client chosen (none is selected, the audiogram tab, off, cannot be chosen,
				// and GOTO_FITTING has no client to open) leaves the fitting as it is: Undo and Redo take the step back and make it again
				StartTests.Click("ClientManager");
				Assert.Empty(((DataGridView)Program.MainWindow.Controls.Find("grdCustomerList", true).First()).SelectedRows);
				var tabs = (ComboBox)Program.MainWindow.Controls.Find("selectOneController", true).First();
				tabs.SelectedIndex = 1;
				Assert.Equal(0, tabs.SelectedIndex);
				StartTests.Click("GOTO_FITTING");
				Assert.Equal("ClientManagerMainPresenter", Program.MainPresenter.GetType().Name);
				StartTests.Click("FamilySelectionStateMachine");
				Assert.True(Program.Context.ActionManager.GetCommand<StackCommand>("Undo").Execute(1));
				Assert.Equal(0, StartTests.Session().Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Left]["LoudSounds"].Data.Level);
				Assert.True(Program.Context.ActionManager.GetCommand<StackCommand>("Redo").Execute(1));
				Assert.Equal(1, StartTests.Session().Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Left]["LoudSounds"].Data.Level);
				Assert.Equal("Berg", StartTests.Session().Client.Data.LastName);
				// the editor opened on her (her row chosen) in the running fitting leaves the fitting running
				StartTests.Click("ClientManager");
				clients = (DataGridView)Program.MainWindow.Controls.Find("grdCustomerList", true).First();
				clients.CurrentCell = clients.Rows[0].Cells[0];
				ui.On("ClientEditorDialogPresenter", editor => Ui.Click(editor, "btnCancel"));
				((Button)((ClientManagerPagePresenter)((ClientManagerStatePresenter)Program.MainPresenter.StateMachine.ActiveState).SelectedPagePresenter).EditClientButton).PerformClick();
				Assert.Equal("ClientEditorDialogPresenter", ui.Shown.Last());
				StartTests.Click("FamilySelectionStateMachine");
				Assert.Equal(SessionState.Data, StartTests.Session().Data.SessionState);
				var save = Program.Context.ActionManager.GetCommand<ComplexCommand>("SaveOnly");
				Assert.True(save.Execute() && save.Execute());
				// the editor opened on another client in the client manager leaves her fitting behind (the client manager stays): back
				// from it, the session is his alone, without her fitting and its steps (Undo offers none)
				StartTests.Click("ClientManager");
				clients = (DataGridView)Program.MainWindow.Controls.Find("grdCustomerList", true).First();
				clients.CurrentCell = clients.Rows[1].Cells[0];
				ui.On("ClientEditorDialogPresenter", editor => Ui.Click(editor, "btnCancel"));
				((Button)((ClientManagerPagePresenter)((ClientManagerStatePresenter)Program.MainPresenter.StateMachine.ActiveState).SelectedPagePresenter).EditClientButton).PerformClick();
				Program.Context.RunIdleActions();
				Assert.Equal("ClientManagerMainPresenter", Program.MainPresenter.GetType().Name);
				StartTests.Click("FamilySelectionStateMachine");
				Assert.False(Program.Context.ActionManager.GetCommand<StackCommand>("Undo").Enabled);
				Assert.Equal("Roos", StartTests.Session().Client.Data.LastName);
				Assert.Equal(SessionState.NoData, StartTests.Session().Data.SessionState);
				Assert.Empty(StartTests.Session().TransactionManager.Data.UndoList);
				StartTests.Click("ClientManager");
				clients = (DataGridView)Program.MainWindow.Controls.Find("grdCustomerList", true).First();
				clients.CurrentCell = clients.Rows[0].Cells[0];
				var sessions = Sessions();
				Assert.Equal(2, sessions.Rows.Count);
				sessions.CurrentCell = sessions.Rows[1].Cells[0];
				ui.On("DeleteSessionConfirmationDialogPresenter", confirmation =>
				{
					Assert.Equal("DLT_WARNING", confirmation.Text);
					Assert.Equal("MSG_CM_DELETE_SESSION", confirmation.Controls.Find("lblDeleteSessionWarning", true).First().Text);
					Ui.Click(confirmation, "btnOK");
				});
				StartTests.Click("DELETE_SESSION");
				Assert.Equal("DeleteSessionConfirmationDialogPresenter", ui.Shown.Last());
				Assert.Equal(1, sessions.Rows.Count);

				StartTests.Click("PRINT_AUDIOGRAM");
				Assert.Equal("Print", ui.Shown.Last());

				// the session saved with a fitting opens in the fitting module once its instruments are detected
				sessions.CurrentCell = sessions.Rows[0].Cells[0];
				typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sessions, new object[] { new DataGridViewCellEventArgs(0, 0) });
				Program.Context.RunIdleActions();
				Assert.Equal("FittingMainPresenter", Program.MainPresenter.GetType().Name);
				Assert.Equal(1, StartTests.Session().Fitting.Slots[SlotId.S1][TuningType.Post_1000][Sides.Left]["LoudSounds"].Data.Level);   // with the fitting saved
				// the other client chosen (a click) in the client manager: back from it, the session is his, without her fitting; deleted,
				// he leaves the title
				StartTests.Click("ClientManager");
				clients = (DataGridView)Program.MainWindow.Controls.Find("grdCustomerList", true).First();
				clients.CurrentCell = clients.Rows[1].Cells[0];
				StartTests.Click("FamilySelectionStateMachine");
				Assert.False(Program.Context.ActionManager.GetCommand<StackCommand>("Undo").Enabled);
				Assert.Equal("Roos", StartTests.Session().Client.Data.LastName);
				Assert.Equal(SessionState.NoData, StartTests.Session().Data.SessionState);
				StartTests.Click("ClientManager");
				clients = (DataGridView)Program.MainWindow.Controls.Find("grdCustomerList", true).First();
				clients.CurrentCell = clients.Rows[1].Cells[0];
				Assert.Contains("Roos", Program.MainWindow.Text);
				ui.On("MessageBoxDialogPresenter", box => Ui.Click(box, "btnOK"));
				StartTests.Click("DELETE_CLIENT");
				Assert.Equal(1, clients.Rows.Count);
				Assert.DoesNotContain("Roos", Program.MainWindow.Text);
			});
		}
	}
}
