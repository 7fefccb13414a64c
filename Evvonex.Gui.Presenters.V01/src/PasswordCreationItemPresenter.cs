/*
 * Collects a new password together with its confirmation. On activation both boxes are cleared,
 * limited to the session's maximum password length and given their labels, and focus goes to the
 * password box. Every edit in either box sends the current pair of texts to
 * Session.Data.SetPassword.
 */
using System;
using System.Security;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public class PasswordCreationItemPresenter : PasswordEntryItemPresenter
    {
        public IText tbxConfirm;
        public ILabel lblConfirm;

        protected override void DoInitialize()
        {
            base.DoInitialize();

            tbxConfirm.ValueChanged += TbxConfirm_ValueChanged;
            // Focus moves back to the password box each time its enabled state changes, so
            // re-enabling it lets typing continue there.
            tbxPassword.EnabledChanged += TbxPassword_EnabledChanged;
        }

        public override void InitializeActivation()
        {
            tbxConfirm.Text = "";
            tbxPassword.Text = "";
            tbxConfirm.MaxLength = Session.Data.PasswordMaxLength;
            tbxPassword.MaxLength = Session.Data.PasswordMaxLength;

            lblPassword.Token = Tokens.LBL_PWD_PASSWORD;
            lblConfirm.Token = Tokens.LBL_PWD_CONFIRM;

            tbxPassword.Focus();

        }

        protected void TbxPassword_EnabledChanged(object sender, EventArgs e)
        {
            tbxPassword.Focus();
        }

        /// <summary>
        /// Both handlers pass both texts, so the session always sees the latest pair whichever box
        /// changed.
        /// </summary>
        protected override void TbxPassword_ValueChanged(object sender, EventArgs e)
        {
            Session.Data.SetPassword(tbxPassword.Text, tbxConfirm.Text);
        }

        protected void TbxConfirm_ValueChanged(object sender, EventArgs e)
        {
            Session.Data.SetPassword(tbxPassword.Text, tbxConfirm.Text);
        }
    }
}
