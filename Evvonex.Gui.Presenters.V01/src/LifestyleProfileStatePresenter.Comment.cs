using System;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public partial class LifestyleProfileStatePresenter
    {
        /// <summary>
        /// Edits the note of the selected lifestyle in the comment dialog; the note is stored
        /// when the dialog is closed with OK.
        /// </summary>
        private void BtnComment_Click(object sender, EventArgs e)
        {
            ILifestyleData lifestyleData = Session.Client.Lifestyle.Data;
            if (_selectedIndex < 0 || _selectedIndex >= lifestyleData.UserClsIdList.Count)
            {
                return;
            }

            using (var dialog = PresenterProvider.CreateAndInitializePresenter<LifestyleCommentDialogPresenter>("LifestyleCommentDialogPresenter", this))
            {
                dialog.SelectedIndex = _selectedIndex;
                dialog.btnOK.Token = Tokens.BTN_OK;
                dialog.Show();

                if (dialog.DialogResult == Tokens.BTN_OK)
                {
                    lifestyleData.SetUserClsNote(_selectedIndex, dialog.CommentText);
                    UpdateLifestyleProfile();
                    Session.TransactionManager.Data.Reset();
                }
            }
        }

        /// <summary>
        /// Enables or disables a button. On the first update a button about to be disabled is
        /// hidden and shown again first, so it is drawn in its disabled look from the start.
        /// </summary>
        private static void UpdateEnabled(ITrigger button, bool enabled, bool toggleVisibleBeforeDisabling)
        {
            if (!enabled && toggleVisibleBeforeDisabling && button.Visible)
            {
                button.Visible = false;
                button.Visible = true;
            }
            button.Enabled = enabled;
        }
    }
}
