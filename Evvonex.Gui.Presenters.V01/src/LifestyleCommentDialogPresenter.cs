/*
 * Edits the lifestyle user note at SelectedIndex, which must be set before activation and defaults
 * to -1. Activation loads that note into a text box capped at the data's maximum length.
 * CommentText reads and writes the box directly. The OK handler is attached on activation and
 * detached on deactivation, so repeated activations never stack subscriptions.
 */
using System;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Presenters;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public class LifestyleCommentDialogPresenter : BaseModalDialogPresenter
    {
        #region Components

        public IText txbEditUserNote;

        #endregion

        private int _selectedIndex = -1;

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { _selectedIndex = value; }
        }

        public string CommentText
        {
            get { return txbEditUserNote.Text; }
            set { txbEditUserNote.Text = value; }
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            ILifestyleData lifestyleData = Session.Client.Lifestyle.Data;
            txbEditUserNote.MaxLength = Session.Client.Lifestyle.Data.UserClsNoteMaxLength;

            string note = lifestyleData.GetUserClsNote(_selectedIndex);
            txbEditUserNote.Text = note;

            btnOK.Click += btnOK_Click;
        }

        protected override void OnDeactivate()
        {
            btnOK.Click -= btnOK_Click;
            base.OnDeactivate();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
        }
    }
}
