using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
	public abstract partial class CommandHandlers
	{
		/// <summary>
		/// Asks on the main thread whether the fitting may be closed now. Yes answers the host
		/// with OK (1), No with "not safe" (0); either way the user was informed.
		/// </summary>
		private void CommandHandler_SafeToClose_OnMainThread ()
		{
			_userInformed = 1;
			_result = AskYesNo (Tokens.DLT_WARNING, Tokens.FromId ("MSG_SAFE_TO_CLOSE")) ? (short) 1 : (short) 0;
		}

		/// <summary>
		/// Shows a question with Yes and No and returns whether Yes was chosen.
		/// </summary>
		protected bool AskYesNo (Token title, Token message)
		{
			using (var dialog = PresenterProvider.CreateAndInitializePresenter<MessageBoxDialogPresenter> ("MessageBoxDialogPresenter", Owner))
			{
				dialog.View.Token = title;
				dialog.lblMessage.Token = message;
				dialog.Icon = Views.V01.Types.MessageBoxIcon.Question;
				dialog.btnOK.Enabled = true;
				dialog.btnOK.Visible = true;
				dialog.btnOK.Token = Tokens.BTN_YES;
				dialog.btnCancel.Enabled = true;
				dialog.btnCancel.Visible = true;
				dialog.btnCancel.Token = Tokens.BTN_NO;
				dialog.Show ();

				return dialog.DialogResult == Tokens.BTN_YES;
			}
		}
	}
}
