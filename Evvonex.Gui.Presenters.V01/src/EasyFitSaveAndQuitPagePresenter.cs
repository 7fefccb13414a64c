/*
 * Drives the final EasyFit page: it builds dynamic local-control bands, shows pairing state and a
 * summary of synchronized settings, and runs Save, Quit, Print and Pairing through ActionManager
 * commands. OnActivate refreshes the view, then subscribes to session, pairing, ControlsEasy and
 * ControlsEasyReadOnly change notifications and to the four buttons. OnDeactivate removes exactly
 * those subscriptions. Session and pairing changes refresh the pairing UI and the summary,
 * read-only control changes refresh only the summary, and ControlsEasy changes rebuild the dynamic
 * controls.
 */
namespace Evvonex.Gui.Presenters.V01
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Evvonex.Common;
    using Evvonex.Gui.BLFacade;
    using Evvonex.Gui.Common;
    using Evvonex.Gui.Common.Dynamic;
    using Evvonex.Localization;
    using Evvonex.Vcl.Common;

    using Side = Evvonex.Common.Side;

    public class EasyFitSaveAndQuitPagePresenter : BaseDynamicPagePresenter
    {
        //// View elements
        public ILabel lblExternalDeviceCode;

        public IText txbComment;

        public ITrigger btnSave;

        public ITrigger btnQuit;

        public ITrigger btnPrint;

        public ITrigger btnPairing;

        public ILabel lblSynchConfiguration;

        protected override void DoInitialize()
        {
            base.DoInitialize();
  
            
            this.CreateDynamicControls();
        }

        protected override void DoDisposeManagedResources()
        {
            base.DoDisposeManagedResources();
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // The view is brought up to date before subscribing, so it reflects the current
            // session even if no change event follows.
            this.DoUpdate();

            this.Session.NodeChanged += this.Session_NodeChanged;
            this.Session.Fitting.Controls.Pairing.NodeChanged += this.Pairing_NodeChanged;
            this.Session.Fitting.ControlsEasy.NodeChanged += this.ControlsEasy_NodeChanged;
            this.Session.Fitting.ControlsEasyReadOnly.NodeChanged += this.ControlsEasyReadOnly_NodeChanged;

            this.btnSave.Click += this.BtnSave_Click;
            this.btnQuit.Click += this.BtnQuit_Click;
            this.btnPrint.Click += this.BtnPrint_Click;
            this.btnPairing.Click += this.BtnPairing_Click;
        }

        private void BtnPairing_Click(object sender, EventArgs e)
        {
            // The toggle command receives the current IsPaired state from the ControlsEasy pairing
            // data, while DoUpdate reads its display state from Controls.Pairing.
            this.Context.ActionManager.GetCommand<ToggleCommand>(((Constants.Commands)UICommand.TogglePairingPairUnpair).ToString())
                .Execute(this.Session.Fitting.ControlsEasy.Pairing.Data.IsPaired);
        }

        private void BtnPrint_Click(object sender, EventArgs e)
        {
            this.Context.ActionManager.GetCommand<SimpleCommand>(((Constants.Commands)UICommand.OpenSleeklinePrint).ToString()).Execute();
        }

        protected override void OnDeactivate()
        {
            // Undoing every subscription made in OnActivate keeps repeated activations from
            // stacking duplicate handlers.
            this.Session.Fitting.ControlsEasyReadOnly.NodeChanged -= this.ControlsEasyReadOnly_NodeChanged;
            this.Session.Fitting.ControlsEasy.NodeChanged -= this.ControlsEasy_NodeChanged;
            this.Session.Fitting.Controls.Pairing.NodeChanged -= this.Pairing_NodeChanged;
            this.Session.NodeChanged -= this.Session_NodeChanged;
            this.btnSave.Click -= this.BtnSave_Click;
            this.btnQuit.Click -= this.BtnQuit_Click;
            this.btnPrint.Click -= this.BtnPrint_Click;
            this.btnPairing.Click -= this.BtnPairing_Click;
            base.OnDeactivate();
        }

        protected override void CreateDynamicControls()
        {
            IList<IBand> list = this.GetBusinessLogicBandList();

            // Bands are resolved for the marketing family of the preferred side's instrument under
            // the "LocalControls" page configuration.
            base.CreateDynamicControls(this.BandSetKey, list, this.Session[this.Session.PreferredSide].Instrument.Data.MarketingFamily.Id, "LocalControls");
        }

        protected override BLFacade.V01.Data.IDynamicData DynamicData
        {
            get
            {
                return this.Session.Fitting.ControlsEasy.Data;
            }
        }

        protected override string BandSetKey
        {
            get
            {
                return "EasyFitLocalControlBands";
            }
        }

        private void DoUpdate()
        {
            this.btnPairing.Visible = this.Session.Fitting.Controls.Pairing.Data.HasPairing;
            this.btnPairing.Enabled = this.Session.Fitting.Controls.Pairing.Data.CanPair;

            var pd = this.Session.Fitting.Controls.Pairing.Data;
            if (pd != null)
            {
                // When paired, the button offers removal and the label joins the device type, the
                // serial-number label and the pairing code with MergeWithColon in that order. When
                // not paired, the button offers pairing and the label is cleared.
                if (pd.IsPaired)
                {
                    this.btnPairing.Token = Tokens.LBL_CONTROLS_BTN_REMOVE_PAIRING;
                    this.btnPairing.Role = "RemovePairingButton";
                    this.lblExternalDeviceCode.Token = Token.MergeWithColon(Token.MergeWithColon(pd.Type.Value, Tokens.LBL_CONTROLS_SERIAL_NO), this.Session.Fitting.Controls.Pairing.Data.Code);
                }
                else
                {
                    this.btnPairing.Token = Tokens.LBL_CONTROLS_BTN_START_PAIRING;
                    this.btnPairing.Role = "PairingButton";
                    this.lblExternalDeviceCode.Token = null;
                }
            }

            this.UpdateSynchConfiguration();
        }

        private void UpdateSynchConfiguration()
        {
            try
            {
                // The label is cleared first so the summary is rebuilt from scratch and settings
                // that no longer match drop out.
                this.lblSynchConfiguration.Token = null;

                var controlDD = this.Session.Fitting.Controls.Data;

                List<IBand> controlBands = new List<IBand>();
                // Null control data yields an empty band list rather than an error.
                if (controlDD != null)
                {
                    foreach (Evvonex.Gui.Common.ISidesBand band in controlDD)
                    {
                        controlBands.Add(band);
                    }
                }

                // Bands are filtered by the page configuration for the preferred side's marketing
                // family before a band set is built from them.
                var filtered = DynamicPageConfiguration.FilterBandsByPageConfiguration(
                    this.Session[this.Session.PreferredSide].Instrument.Data.MarketingFamily.Id
                    , controlBands, "LocalControls");

                var bandset = base.CreateBandSet(
                    filtered,
                    "LocalControls",
                    this.Session[this.Session.PreferredSide].Instrument.Data.MarketingFamily.Id,
                    "LocalControls");


                foreach (Band bs in bandset)
                {
                    // Only bands that also appear in the read-only EasyFit data contribute a line
                    // of name and selected item for both sides. The first line starts the label
                    // and later ones are appended after a new line, so two matching bands give two
                    // lines in band-set order.
                    if (this.Session.Fitting.ControlsEasyReadOnly.Data.IdList.Contains(bs.Id))
                    {
                        string id = bs.Id;

                        Token line = Token.MergeWithColon(
                            this.Session.Fitting.ControlsEasyReadOnly.Data[id].Name.Value,
                            TranslationHelper.GetToken(this.Session.Fitting.ControlsEasyReadOnly.Data[id].Groups[Sides.Both].SelectedItemId));

                        this.lblSynchConfiguration.Token = this.lblSynchConfiguration.Token.HasValue ? Token.MergeWithNewLine(this.lblSynchConfiguration.Token.Value, line) : line;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while building the summary is logged and leaves the label empty
                // instead of partly filled.
                Log.Error(ex, "Failed to update EasyFit synchronized controls state");
                this.lblSynchConfiguration.Token = null;
            }
        }

        private void Session_NodeChanged(object sender, EventArgs e)
        {
            this.DoUpdate();
        }

        private void Pairing_NodeChanged(object sender, EventArgs e)
        {
            this.DoUpdate();
        }

        private void ControlsEasyReadOnly_NodeChanged(object sender, EventArgs e)
        {
            this.UpdateSynchConfiguration();
        }

        private void ControlsEasy_NodeChanged(object sender, EventArgs e)
        {
            // A change in ControlsEasy rebuilds the whole dynamic control set rather than updating
            // single controls.
            this.CreateDynamicControls();
        }

        private void BtnQuit_Click(object sender, EventArgs e)
        {
            this.Context.ActionManager.GetCommand<SimpleCommand>(
                    ((Constants.Commands)UICommand.Logout).ToString())
                    .Execute();
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            // The comment and both save flags are written to session data before FinishSession
            // runs, so the command sees them. The command is fetched as a ComplexCommand and
            // executed through a SimpleCommand cast.
            this.Session.Data.Comment = this.txbComment.Text;
            this.Session.Data.ShallSaveToHIs = true;
            this.Session.Data.ShallSaveToNoah = true;

            ((SimpleCommand)this.Context.ActionManager.GetCommand<ComplexCommand>(((Constants.Commands)UICommand.FinishSession).ToString()))
                                .Execute();
        }
    }
}
