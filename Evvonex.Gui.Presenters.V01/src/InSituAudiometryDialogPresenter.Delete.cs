/*
 * Gives InSituAudiometryDialogPresenter its view typed as IInSituAudiometryDialogView and handles
 * the delete button. A delete dialog is shown, and its choice is read before the dialog is
 * disposed. Only then is the matching point, curve or audiogram deleted through _audiometryEditor,
 * after which the delete button is updated.
 */
using System;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public partial class InSituAudiometryDialogPresenter
    {
        private new Evvonex.Gui.Views.V01.Types.IInSituAudiometryDialogView View { get { return (Evvonex.Gui.Views.V01.Types.IInSituAudiometryDialogView)base.View; } }
        /// <summary>
        /// Asks what to delete (the active point, the active curve or the whole audiogram) and
        /// deletes it when the dialog is closed with OK.
        /// </summary>
        private void BtnDelete_Click(object sender, EventArgs e)
        {
            string selection;
            using (var dialog = PresenterProvider.CreateAndInitializePresenter<InSituAudiometryDeleteDialogPresenter>("InSituAudiometryDeleteDialogPresenter", this))
            {
                // DialogResult is compared with Tokens.BTN_OK below, so the OK button is given
                // that token before the dialog is shown.
                dialog.btnOK.Token = Tokens.BTN_OK;
                dialog.Show();
                if (dialog.DialogResult != Tokens.BTN_OK)
                {
                    return;
                }
                selection = dialog.Selection;
            }

            // Each deletion runs only when the editor allows it. An unknown selection deletes
            // nothing but still updates the button, whereas cancelling returns before that update.
            switch (selection)
            {
                case "deletePoint":
                    if (_audiometryEditor.Data.CanDeleteActivePoint)
                        _audiometryEditor.Data.DeleteActivePoint();
                    break;
                case "deleteCurve":
                    if (_audiometryEditor.Data.CanDeleteActiveCurve)
                        _audiometryEditor.Data.DeleteActiveCurve();
                    break;
                case "deleteAudiogram":
                    if (_audiometryEditor.Data.CanDeleteActiveAudiogram)
                        _audiometryEditor.Data.DeleteActiveAudiogram();
                    break;
            }
            UpdateDeleteButton();
        }
    }
}
