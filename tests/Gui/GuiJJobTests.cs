using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>G3: clients exported from the client manager to a .nha file and imported from one, through the export and import
	/// dialogs as a user does (the file's path typed into the dialog's path box); the import lists each client with its names and
	/// marks a client the office already holds; an import touches no other client, doubles none and keeps a held client's sessions
	/// and audiogram.</summary>
	public class GuiJJobTests
	{
		/// <summary>Starts the program and runs the job in it, with a .nha file path in the test's data folder.</summary>
		private static void Started(Action<Ui, string> job)
		{
			using (var data = new FacadeTestData())
			using (var ui = new Ui())
			{
				Program.Start().Show();
				Directory.CreateDirectory(data.Folder);
				try { job(ui, Path.Combine(data.Folder, "clients.nha")); }
				finally { Program.MainWindow.Close(); }
			}
		}

		private static ISession Session() => Program.Context.GetActiveSession<ISession>();

		/// <summary>Saves a new client of this last name in the office database; its id.</summary>
		private static string NewClient(string lastName)
		{
			using (var session = Session())
			{
				var client = session.OfficeSessionManager.NewClient();
				client.LastName.Value = lastName;
				session.OfficeSessionManager.SaveClient();
				return client.ClientId.Value;
			}
		}

		/// <summary>Types the file into the dialog's path box, checks every client listed (the list takes the checks in the
		/// dialog's loop) and runs the dialog's job; a dialog that stays open (the job failed) is closed, so the test goes on.</summary>
		private static void Execute(Form dialog, string file)
		{
			Ui.Type(dialog, "txtFilePath", file);
			Ui.Click(dialog, "btnSelectAll");
			Application.DoEvents();
			Ui.Click(dialog, "btnExecute");
			if (dialog.Visible) dialog.Close();
		}

		/// <summary>Types the file into the dialog's path box; the text of the first client it lists, as the list shows it.</summary>
		private static string Entry(Form dialog, string file)
		{
			Ui.Type(dialog, "txtFilePath", file);
			var list = (CheckedListBox)dialog.Controls.Find("selmListClients", true).First();
			return list.GetItemText(list.Items[0]);
		}

		[Fact]
		public void G3_ClientExportedFromTheClientManager_IsInTheNhaFile()
		{
			Started((ui, file) =>
			{
				NewClient("Berg");
				StartTests.Execute("ClientManager");
				ui.On("ExportDialogPresenter", export => Execute(export, file));
				StartTests.Execute("ExportClients");
				Assert.Equal(new[] { "ExportDialogPresenter", "MessageBoxDialogPresenter" }, ui.Shown);
				using (var session = Session())
				{
					session.OfficeSessionManager.ImportNhaFilePath = file;
					Assert.Contains("Berg", session.OfficeSessionManager.AllClientsFromNhaFile.Select(c => c.LastName));
				}
			});
		}

		[Fact]
		public void G3_ClientImportedFromANhaFile_IsInTheClientList()
		{
			Started((ui, file) =>
			{
				string id = NewClient("Berg");
				using (var session = Session())
				{
					session.OfficeSessionManager.ExportNhaFilePath = file;
					Assert.True(session.OfficeSessionManager.ExportClientsFromDBToNhaFile(session.OfficeSessionManager.AllClientsFromDB));
					session.OfficeSessionManager.DeleteClient(id);
				}
				NewClient("Cole");   // the office's client under the number Berg has in the file
				StartTests.Execute("ClientManager");
				var page = (ClientManagerPagePresenter)((ClientManagerStatePresenter)Program.MainPresenter.StateMachine.ActiveState).SelectedPagePresenter;
				var grid = (DataGridView)page.grdCustomerList;
				Func<string[]> listed = () => grid.Rows.Cast<DataGridViewRow>().Select(r => ((ClientInfoDataSet.ClientRow)((DataRowView)r.DataBoundItem).Row).LastName).ToArray();
				Assert.DoesNotContain("Berg", listed());
				string entry = null;
				ui.On("ImportDialogPresenter", import => { entry = Entry(import, file); Execute(import, file); });
				StartTests.Execute("IMPORT_ALL_CLIENTS");
				Assert.Equal(new[] { "ImportDialogPresenter", "MessageBoxDialogPresenter" }, ui.Shown);
				Assert.Equal(new[] { "Berg", "Cole" }, listed());
				Assert.Equal(id + "\t\tBerg\t", entry);
				// the same file again: the client, now in the office, is marked, and imported again it is not doubled nor loses
				// the session and the audiogram the office saved for it
				string held;
				using (var session = Session())
				{
					held = session.OfficeSessionManager.AllClientsFromDB.Single(c => c.LastName == "Berg").Id;
					session.OfficeSessionManager.SetSelectedClient(held);
					session.Data.ShallSaveToHIs = false;
					session.Data.StartSaveFlow();
					StartTests.SaveAudiogramPoint(session);
				}
				ui.On("ImportDialogPresenter", import => { entry = Entry(import, file); Execute(import, file); });
				StartTests.Execute("IMPORT_ALL_CLIENTS");
				Assert.Equal(id + "\t\tBerg\t\tLBL_CM_CLIENT_EXISTS", entry);
				Assert.Equal(new[] { "Berg", "Cole" }, listed());
				using (var session = Session())
				{
					Assert.True(session.OfficeSessionManager.CanStartFollowUp(held));
					Assert.Single(session.Client.Audiometry.Views[AudiogramSource.BaseData][Side.Left].Data.GetCurve(AudiogramMeasurement.AirConduction).YValues);
				}
			});
		}
	}
}
