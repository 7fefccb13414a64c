/*
 * Turns the acoustics selection page into a modal dialog without a graph, closed through OK or
 * Cancel buttons. OK closes only when CanClose allows it. Cancel first applies the Neutral
 * acoustics resolution to each side the session offers, then closes unconditionally. The Cancel
 * button is wired up during initialization but hidden, and both button handlers are detached after
 * base disposal.
 */
namespace Evvonex.Gui.Presenters.V01
{
    using System;

    using Evvonex.Common;
    using Evvonex.Gui.BLFacade;
    using Evvonex.Gui.Common;
    using Evvonex.Gui.Views;
    using Evvonex.Localization;
    using Evvonex.Vcl.Common;

    using Side = Evvonex.Common.Side;

    public class EasyFitAcousticsSelectionPagePresenter : AcousticsSelectionPagePresenter
    {
        public ITrigger btnOK;

        public ITrigger btnCancel;
        protected override void OnActivate()
        {
            base.OnActivate();
        }

        public override bool CanClose
        {
            get
            {
                return base.CanClose;
            }
        }

        public override bool IsModalDialog(IViewContainer viewContainer)
        {
            return true;
        }
        /// <summary>
        /// Returning null means no graph presenter exists for this page, unlike the base page,
        /// which only hides the graph in Educational mode.
        /// </summary>
        protected override BaseResponseGraphPresenter CreateGraphPresenter(string mappingViewName)
        {
            //Do not create the graph presenter at all
  
            return null;
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();
            this.btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            this.btnOK.Click += new System.EventHandler(this.BtnOK_Click);
            this.btnCancel.Visible = false;
        }
        protected override void DoDisposeManagedResources()
        {
            base.DoDisposeManagedResources();
  
 
            // A newly created EventHandler compares equal to the one added in DoInitialize because
            // delegates match on target and method, so this removal detaches the original handler.
            this.btnCancel.Click -= new EventHandler(this.BtnCancel_Click);
            this.btnOK.Click -= new EventHandler(this.BtnOK_Click);
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            if (this.CanClose)
            {
                this.Close();
            }
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            Sides availableSides = this.Session.AvailableSides;
            foreach (Side side in availableSides)
            {
                // Any side other than Left maps to the right presenter.
                AcousticSelectionSidePresenter aSP = (side == Side.Left)
                                                ? this.AcousticsLeft
                                                : AcousticsRight;

                aSP.ApplyResolution(AcousticsResolution.Neutral);
            }

            this.Close();
        }
    }
}
