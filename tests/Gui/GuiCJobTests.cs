using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Localization;
using Evvonex.Start;
using Evvonex.Vcl.Common;
using Evvonex.Tests.Facade;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>GUI jobs G29-G37 of helper gui-c, run in the started program.</summary>
	public class GuiCJobTests
	{
		/// <summary>G37: an exception nothing caught in the GUI thread asks whether to report it; reporting opens the report,
		/// set to the text file.</summary>
		[Fact]
		public void G37_AnErrorNothingCaughtOffersTheUnexpectedErrorReport()
		{
			using (new FacadeTestData())
			using (var ui = new Ui())
			{
				Program.Start().Show();
				var failing = new Panel { Dock = DockStyle.Fill };
				try
				{
					int choice = -1;
					ui.On("MessageBoxDialogPresenter", box => Ui.Click(box, "btnOK"))
						.On("ReportUnexpectedErrorDialogPresenter", report =>
						{
							choice = ((ComboBox)report.Controls.Find("socEMailOrTextFile", true)[0]).SelectedIndex;
							report.Close();
						});
					failing.Paint += (s, e) => { failing.Visible = false; throw new InvalidOperationException("unexpected"); };
					Program.MainWindow.Controls.Add(failing);
					failing.BringToFront();
					failing.Refresh();
					for (int i = 0; i < 100 && !ui.Shown.Contains("ReportUnexpectedErrorDialogPresenter"); i++)
					{
						Application.DoEvents();
						System.Threading.Thread.Sleep(20);
					}
					Assert.Equal(new[] { "MessageBoxDialogPresenter", "ReportUnexpectedErrorDialogPresenter" }, ui.Shown.Skip(ui.Shown.Count - 2));
					Assert.Equal(0, choice);
				}
				finally
				{
					failing.Dispose();
					Program.MainWindow.Close();
				}
			}
		}
		/// <summary>G31: a change to the client made in an undoable action of the program (on the audiogram state) is taken back by Undo
		/// and made again by Redo.</summary>
		[Fact]
		public void G31_UndoAndRedoTakeBackAndRemakeAChangeToTheClient()
		{
			StartTests.Started(ui =>
			{
				Assert.True(Program.MainPresenter.StateMachine.ActivateState("stateAudiogram"));
				using (var session = Program.Context.GetActiveSession<ISession>())
				{
					var client = session.Client.Data;
					var before = client.GetLanguageList().Values.ToList();
					var after = new Dictionary<int, Token> { { 0, client.LanguageListFull.First(l => !before.Contains(l)) } };
					using (Program.Context.ActionManager.GetUndoableActionScope(new Token("UNDO_LANGUAGES")))
						client.SetLanguageList(after, PersonalDataEditingConflictResolution.Discard);
					var undo = Program.Context.ActionManager.GetCommand<StackCommand>("Undo");
					var redo = Program.Context.ActionManager.GetCommand<StackCommand>("Redo");
					Assert.True(undo.Execute(1));
					Assert.Equal(before, client.GetLanguageList().Values);
					Assert.True(redo.Execute(1));
					Assert.Equal(after.Values, client.GetLanguageList().Values);
				}
			});
		}
		/// <summary>G33: the language chosen on the language page that the Language command opens becomes the program's language (its
		/// user-interface culture) and is kept: the next module started has it.</summary>
		[Fact]
		public void G33_LanguageChosenInThePreferencesBecomesTheProgramsLanguage()
		{
			Language kept = ApplicationStrings.CurrentLanguage;
			using (new FacadeTestData())
			using (var ui = new Ui())
			{
				Program.Start().Show();
				try
				{
					string chosen = ApplicationStrings.CurrentCulture == "de-DE" ? "fr-FR" : "de-DE";
					ui.On("PreferencesStatePresenter", preferences =>
					{
						((ComboBox)preferences.Controls.Find("cbxLanguage", true)[0]).SelectedItem = chosen;
						Ui.Click(preferences, "btnOK");
					});
					StartTests.Execute("Language");
					Assert.Contains("PreferencesStatePresenter", ui.Shown);
					Assert.Equal(chosen, ApplicationStrings.CurrentCulture);
					Assert.Equal(chosen, System.Globalization.CultureInfo.CurrentUICulture.Name);
					StartTests.Execute("ClientManager");
					Assert.Equal(chosen, ApplicationStrings.CurrentCulture);
				}
				finally
				{
					ApplicationStrings.CurrentLanguage = kept;
					Program.MainWindow.Close();
				}
			}
		}
	}
}
