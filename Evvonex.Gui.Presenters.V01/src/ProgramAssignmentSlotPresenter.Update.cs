using System;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
	public partial class ProgramAssignmentSlotPresenter
	{
		/// <summary>
		/// Shows the slot's program, its comment, its client languages and the copy and swap
		/// targets, and enables what the slot allows.
		/// </summary>
		private void SlotDataChanged(object sender, EventArgs e)
		{
			if (!IsInitialized)
			{
				return;
			}

			ISlotData slotData = Session.Fitting.Slots[SlotId].Data;

			lblHeader.Token = slotData.ContentName.HasValue
				? Token.MergeWithColon(slotData.Name, slotData.ContentName.Value)
				: slotData.Name;

			Token? languages = null;
			foreach (Token language in slotData.ClientLanguages)
			{
				languages = languages.HasValue ? new Token("{0}, {1}", languages.Value, language) : language;
			}
			lblLanguages.Token = languages;

			// The comment box is written only when it differs, so the user's unsaved text is not
			// replaced by the same value.
			string comment = slotData.GetContentDescription() ?? string.Empty;
			if (txbEdit.Text != comment)
			{
				txbEdit.Text = comment;
			}
			txbEdit.MaxLength = slotData.ContentDescriptionMaxLength;
			txbEdit.Enabled = slotData.ContentName.HasValue;

			FillItems(trig1Copy, slotData.CopyContentTargets);
			FillItems(trig1Swap, slotData.SwapContentTargets);
			btnDelete.Enabled = slotData.CanRemoveContent;
		}

		/// <summary>
		/// Shows a warning with Yes and No and returns whether Yes was chosen.
		/// </summary>
		private bool GetUserConfirmation(Token message)
		{
			using (var dialog = PresenterProvider.CreateAndInitializePresenter<MessageBoxDialogPresenter>("MessageBoxDialogPresenter", this))
			{
				dialog.View.Token = Tokens.DLT_WARNING;
				dialog.lblMessage.Token = message;
				dialog.Icon = MessageBoxIcon.Warning;
				dialog.btnOK.Enabled = true;
				dialog.btnOK.Visible = true;
				dialog.btnOK.Token = Tokens.BTN_YES;
				dialog.btnCancel.Enabled = true;
				dialog.btnCancel.Visible = true;
				dialog.btnCancel.Token = Tokens.BTN_NO;
				dialog.Show();

				return dialog.DialogResult == Tokens.BTN_YES;
			}
		}
	}
}
