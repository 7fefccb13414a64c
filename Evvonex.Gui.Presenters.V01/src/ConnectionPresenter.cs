/*
 * Keeps a connection status panel in step with the session. Every subscribed session or connection
 * event goes to one UpdateControls method. That method redraws both sides first, then the shared
 * interface label and the communication state. Per-side labels come in through write-only
 * properties and are stored in two dictionaries keyed by side. The per-side overload fills the
 * instrument name, the connection label and the battery flags sent to the view. The four
 * connection handlers are removed on dispose, and GetInstrumentLabel and UpdateControls(Side) are
 * virtual so a derived presenter can change what each side shows.
 */
using System.Collections.Generic;
using Evvonex.Gui.Common;

using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Shows each side's instrument name, connection state and battery warning, plus the active
    /// programming interface and communication state.
    /// </summary>
    public class ConnectionPresenter : BaseConnectionPresenter
    {
        /// <summary>
        /// Read on every full update without a null check, so it must be set before activation or
        /// the first event reaches UpdateControls.
        /// </summary>
        public ILabel lablInterface;

        /// <summary>
        /// A side with no label stored here makes the indexer in UpdateControls(Side) throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<Side, ILabel> _instrumentNames = new Dictionary<Side, ILabel>();
        private readonly Dictionary<Side, ILabel> _connectionStates = new Dictionary<Side, ILabel>();

        /// <summary>
        /// These setters only fill the per-side maps; UpdateControls reads them by side, so both
        /// sides must be assigned before the first update.
        /// </summary>
        public ILabel lablLeftHI
        {
            set
            {
                _instrumentNames[Side.Left] = value;
            }
        }
        public ILabel lablLeftConnectionState
        {
            set
            {
                _connectionStates[Side.Left] = value;
            }
        }

        public ILabel lablRightHI
        {
            set
            {
                _instrumentNames[Side.Right] = value;
            }
        }
        public ILabel lablRightConnectionState
        {
            set
            {
                _connectionStates[Side.Right] = value;
            }
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();

            // Every session and connection event triggers a full redraw of both sides.
            Session.ChildChanged += Session_Changed;
            Session.NodeChanged += Session_Changed;
            Session.Connection.HiBatteryStateChanged += Connection_HiBatteryStateChanged;
            Session.Connection.HiConnectionStateChanged += Connection_HiConnectionStateChanged;
            Session.Connection.CommunicationStateChanged += Connection_CommunicationStateChanged;
            Session.Connection.ProgrammingChannelConfigurationChanged +=
                Connection_ProgrammingChannelConfigurationChanged;
        }

        protected override void DoDisposeManagedResources()
        {
            Session.Connection.HiBatteryStateChanged -= Connection_HiBatteryStateChanged;
            Session.Connection.HiConnectionStateChanged -= Connection_HiConnectionStateChanged;
            Session.Connection.CommunicationStateChanged -= Connection_CommunicationStateChanged;
            Session.Connection.ProgrammingChannelConfigurationChanged -=
                Connection_ProgrammingChannelConfigurationChanged;
            base.DoDisposeManagedResources();
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Redraws on activation so the view shows current state even when no event has fired
            // since initialization.
            UpdateControls();
        }

        /// <summary>
        /// Derived presenters can override this to show a different name for the instrument.
        /// </summary>
        protected virtual Token? GetInstrumentLabel(Side side)
        {
            return Session[side].Instrument.Data.MarketingName;
        }

        private void Connection_HiBatteryStateChanged(object sender, System.EventArgs e)
        {
            UpdateControls();
        }

        private void Connection_HiConnectionStateChanged(object sender, System.EventArgs e)
        {
            UpdateControls();
        }

        private void Connection_CommunicationStateChanged(object sender, System.EventArgs e)
        {
            UpdateControls();
        }

        private void Connection_ProgrammingChannelConfigurationChanged(object sender, System.EventArgs e)
        {
            UpdateControls();
        }

        void Session_Changed(object sender, System.EventArgs e)
        {
            UpdateControls();
        }

        void UpdateControls()
        {
            // Each side goes through the virtual overload, so changes a derived presenter makes
            // per side also apply on a full update.
            foreach (var side in Sides.Both)
            {
                UpdateControls(side);
            }

            var connection = Session.Connection;
            lablInterface.Token = connection.Data.ActiveProgrammingChannelName;

            var communicationState = connection.Data.GetCommunicationState();
            // Converts by enum name, so the view's CommunicationState needs a member named like
            // every value of the data's state, or Enum.Parse throws.
            var state = (Evvonex.Gui.Views.V01.Types.CommunicationState)System.Enum.Parse(typeof(Evvonex.Gui.Views.V01.Types.CommunicationState), communicationState.ToString());
            View.UpdateConnectionState(state);
        }

        protected virtual void UpdateControls(Side side)
        {
            var instrument = Session[side].Instrument;
            // An unavailable instrument gets a null token, so a name from an earlier update does
            // not stay on the label.
            if (instrument.IsAvailable)
            {
                _instrumentNames[side].Token = GetInstrumentLabel(side);
            }
            else
            {
                _instrumentNames[side].Token = null;
            }

            var data = Session.Connection.Data;

            bool lowBattery = false, lowBatteryPreWarning = false;
            // Any battery state other than PreWarning or Low leaves both flags false, so a normal
            // battery sends false, false to the view.
            var hiBatteryState = data.GetHIBatteryState(side);
            switch (hiBatteryState)
            {
                // A pre-warning also counts as low battery, so the view gets both flags true.
                case BatteryState.PreWarning:
                    lowBatteryPreWarning = true;
                    lowBattery = true;
                    break;
                case BatteryState.Low:
                    lowBattery = true;
                    break;
            }

            // Logging only; the connection label and the view's battery state are still updated
            // below.
            if (lowBattery)
                Log.DebugFlow("Low battery {0}detected on the {1} HI.", lowBatteryPreWarning ? "pre warning " : "", side);

            var hiConnectionState = data.GetHIConnectionState(side);
            switch (hiConnectionState)
            {
                // Real and Programming connections both show as connected.
                case ConnectionState.Real:
                case ConnectionState.Programming:
                    _connectionStates[side].Token = Tokens.LBL_CONNECTED;
                    break;

                // Simulated and auxiliary connections both show as simulated; any other state
                // clears the label.
                case ConnectionState.Simulation:
                case ConnectionState.Auxiliary:
                    _connectionStates[side].Token = Tokens.LBL_SIMULATED;
                    break;
                default:
                    _connectionStates[side].Token = null;
                    break;
            }

            // Called for every side on every update, even when the instrument is unavailable, so
            // the warning is turned off once the state is no longer low.
            View.UpdateBatteryState(side, lowBattery, lowBatteryPreWarning);
        }
    }
}
