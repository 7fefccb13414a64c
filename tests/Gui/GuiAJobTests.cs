/*
 * Drives the running program's personal data and lifestyle pages through their presenters inside
 * StartTests.Started, then checks the session the pages write to. Activate switches the main state
 * machine and returns the presenter that became active. Field reads a presenter's public field by
 * reflection to reach its controls. Every access to the session sits in a using block, since the
 * active session handle is disposable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Localization;
using Evvonex.Start;
using Evvonex.Tests.Facade;
using Evvonex.Vcl.Common;
using Xunit;

namespace Evvonex.Tests.Gui
{
	/// <summary>G3-G14: the prefitting jobs of the running program, driven through their presenters as a user does.</summary>
	public class GuiAJobTests
	{
		private static ISession Session() => Program.Context.GetActiveSession<ISession>();

		/// <summary>
		/// GetField with only a name finds public fields; a name that does not exist gives null and
		/// then a NullReferenceException.
		/// </summary>
		private static T Field<T>(object presenter, string name) => (T)presenter.GetType().GetField(name).GetValue(presenter);

		private static FrameStatePresenter Activate(string stateId)
		{
			Assert.True(Program.MainPresenter.StateMachine.ActivateState(stateId));
			return (FrameStatePresenter)Program.MainPresenter.StateMachine.ActiveState;
		}

		[Fact]
		public void G7_GenderChosenOnThePersonalDataPage_IsTheClientsGender()
		{
			StartTests.Started(ui =>
			{
				var page = Activate("statePersonalData").SelectedPagePresenter;
				var gender = Field<ISelectOne>(page, "cbxGender");
				Gender chosen;
				// The gender chosen is the opposite of the current one, so the selection is a real
				// change; on this list index 0 selects female and index 1 male.
				using (var session = Session())
					chosen = session.Client.Data.Gender == Gender.Male ? Gender.Female : Gender.Male;
				gender.SelectedIndex = chosen == Gender.Female ? 0 : 1;
				using (var session = Session())
					Assert.Equal(chosen, session.Client.Data.Gender);
				// and a language of the full list is the client's language
				var language = Field<ISelectOne>(page, "ddmLanguage");
				// The last entry of the language list is selected, and it must become the first
				// language in the client's list.
				var chosenLanguage = language.Items[language.Items.Count - 1].Token.Value;
				language.SelectedIndex = language.Items.Count - 1;
				using (var session = Session())
					Assert.Equal(chosenLanguage, session.Client.Data.GetLanguageList()[0]);
				// an undoable change to the client stays undoable when the page is shown again
				using (var session = Session())
				using (Program.Context.ActionManager.GetUndoableActionScope(new Token("UNDO_LANGUAGES")))
					session.Client.Data.SetLanguageList(new Dictionary<int, Token> { { 0, session.Client.Data.LanguageListFull.First(l => l.Id != chosenLanguage.Id) } }, PersonalDataEditingConflictResolution.Discard);
				Activate("stateAudiogram");
				Activate("statePersonalData");
				Assert.True(Program.Context.ActionManager.GetCommand<StackCommand>("Undo").Enabled);
			});
		}

		[Fact]
		public void G11_LifestyleAddedOnItsPage_KeepsTheCommentMadeInTheCommentDialog()
		{
			StartTests.Started(ui =>
			{
				var state = (LifestyleProfileStatePresenter)Activate("stateLifestyleProfile");
				var page = (LifestyleProfilePagePresenter)state.SelectedPagePresenter;
				// Finds a combo box by name anywhere in the page's control tree; indexing with 0
				// throws if none exists.
				System.Func<string, ComboBox> choice = name => (ComboBox)((Control)page.View.Control).Controls.Find(name, true)[0];
				choice("ID_LS_SUB_CONVERSATION__0").SelectedIndex = 0;
				((Button)page.btnAddLifestyleProfile).PerformClick();
				choice("ID_LS_CATEGORY_SOCIAL").SelectedIndex = 1;   // phone: often
				choice("ID_LS_SUB_PHONE__0").SelectedIndex = 0;
				((Button)page.btnAddLifestyleProfile).PerformClick();
				(state.sel1LifestyleListBox.Visible ? state.sel1LifestyleListBox : state.sel1LifestylePictures).SelectedIndex = 0;
				// The handler is registered before the button opens the dialog, and it types the
				// note and confirms with OK.
				ui.On("LifestyleCommentDialogPresenter", dialog =>
				{
					Ui.Type(dialog, "txbEditUserNote", "Concerts on weekends");
					Ui.Click(dialog, "btnOK");
				});
				((Button)state.btnComment).PerformClick();
				// Exactly one dialog was shown, and it was this presenter's.
				Assert.Equal(new[] { "LifestyleCommentDialogPresenter" }, ui.Shown);
				using (var session = Session())
				{
					Assert.Equal(new[] { "ID_CLS_CONVERSATION_IN_QUIET", "ID_CLS_TELEPHONE" }, session.Client.Lifestyle.Data.UserClsIdList.Cast<string>());
					Assert.Equal("Concerts on weekends", session.Client.Lifestyle.Data.GetUserClsNote(0));
				}
				var list = (ComboBox)state.sel1LifestyleListBox;
				// The list entry's text ends with the note, so the comment is shown beside its
				// lifestyle.
				Assert.EndsWith("Concerts on weekends", list.GetItemText(list.Items[0]));
			});
		}
	}
}
