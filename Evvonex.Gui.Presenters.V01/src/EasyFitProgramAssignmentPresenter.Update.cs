using System;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
	public partial class EasyFitProgramAssignmentPresenter
	{
		/// <summary>
		/// Shows the slot's name, fills the program choice with what can be assigned and selects
		/// the assigned program, or the "no program" entry.
		/// </summary>
		private void SlotDataChanged(object sender, EventArgs e)
		{
			if (!IsInitialized || SlotId == Evvonex.Gui.BLFacade.V01.Data.SlotId.None)
			{
				return;
			}

			ISlotData slotData = Session.Fitting.Slots[SlotId].Data;
			lblHeader.Token = slotData.Name;

			// Refilled from code without asking for confirmation or assigning anything.
			cbxSelect.SelectionChanging -= CbxSelect_SelectionChanging;
			cbxSelect.SelectionChanged -= CbxSelect_SelectionChanged;
			try
			{
				cbxSelect.Items.Clear();
				FillComboBox(cbxSelect, slotData.AssignableContentList);
				SetSelectedProgramId(slotData.ContentName.HasValue ? slotData.ContentName.Value.Id : Tokens.LBL_USER_NO_PROGRAM.Id);
			}
			finally
			{
				cbxSelect.SelectionChanged += CbxSelect_SelectionChanged;
				cbxSelect.SelectionChanging += CbxSelect_SelectionChanging;
			}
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
