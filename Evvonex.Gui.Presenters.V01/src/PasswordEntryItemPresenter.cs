/*
 * Passes each change of the password text box to the detection flow's side information for this
 * presenter's Side. On activation it also shows and focuses the box. Both InitializeActivation and
 * the value handler are virtual, so subclasses can replace either step.
 */
using System;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Presenter: PasswordEntryItem
    /// </summary>
    public class PasswordEntryItemPresenter : BasePresenter, Evvonex.Common.ISideAware
    {
        public Evvonex.Vcl.Common.IText tbxPassword;
        public Evvonex.Vcl.Common.ILabel lblPassword;

        /// <inheritdoc/>
        protected override void DoInitialize()
        {
            base.DoInitialize();

            // Subscribed once during initialization rather than on every activation.
            tbxPassword.ValueChanged += new EventHandler(TbxPassword_ValueChanged);
        }

        /// <inheritdoc/>
        protected override void OnActivate()
        {
            base.OnActivate();
            InitializeActivation();
        }

        /// <summary>
        /// Virtual function
        /// </summary>
        public virtual void InitializeActivation()
        {
            tbxPassword.Visible = true;
            this.tbxPassword.Focus();
        }

        /// <inheritdoc/>
        [System.ComponentModel.DefaultValueAttribute(Side.UNDEFINED)]
        public Side Side { get; set; }

        /// <inheritdoc/>
        protected virtual void TbxPassword_ValueChanged(object sender, System.EventArgs e)
        {
            // A side-information object is obtained for each ValueChanged call and disposed by the
            // using block right after PasswordToCheck is set.
            using (Gui.BLFacade.V01.Data.IDetectionFlowSideInformation sideInformation = Session.Detection.Data.FlowController.GetDisposableStateSideInformation(this.Side))
            {
                sideInformation.PasswordToCheck = tbxPassword.Text;
            }
        }
    }
}
