using System;
using Evvonex.Common;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Wizard presenter that shows the CopyLR wizard.
    /// </summary>
    public class CopyLRWizardPresenter : WizardPresenter
    {
        #region properties

        /// <summary>
        /// Gets Which side was changed, l or r?
        /// </summary>
        public Side SideAffected { get; private set; }

        #endregion properties

        #region methods

        protected override void DoInitialize()
        {
            base.DoInitialize();

            AddPage<CopyLR1PagePresenter>(Tokens.DLT_TRANSFER_SETTINGS_OTHER_SIDE);
            AddPage<CopyLR2PagePresenter>(Tokens.DLT_TRANSFER_SETTINGS_OTHER_SIDE);
        }

        /// <summary>
        /// Returning null means activation runs without an extra disposable context.
        /// </summary>
        protected override IDisposable GetActivationContext()
        {
            return null;
        }

        protected override void OnActivate()
        {
            // Activate all subscribers and the actual View.
            base.OnActivate();

            StartWizard();

            // subscribe to the accept Button click for the back and forward funktionaliy.
            btnAccept.Click += BtnAccept_Click;           
        }

        protected override void OnDeactivate()
        {
            btnAccept.Click -= BtnAccept_Click;

            base.OnDeactivate();
        }

        void BtnAccept_Click(object sender, EventArgs e)
        {
            Context.ShowWaitCursor(true);

            // if we are on the first page we just copy to the other side everything.
            if (CurrentPageIndex == 0)
            {
                bool copyDone = Session.Fitting.Transfer.Data.TransferFromSourceSide();

                // SideAffected changes only after a successful copy; otherwise it keeps its
                // earlier value.
                if (copyDone)
                {
                    // determine the current affected side:
                    SideAffected = Sides.Other(Session.Fitting.Transfer.Data.SourceSide);
                }

                // The wizard moves to the result page even when the copy fails.
                CurrentPageIndex = 1;

                btnAccept.Visible = false;
                btnCancel.Token = Tokens.BTN_CLOSE;
            }
        }
        #endregion methods
    }
}
