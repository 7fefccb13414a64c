/*
 * Keeps the hearing-instrument image for this presenter's side up to date. RefreshSessionSideNode
 * drops all handlers and subscribes again to the side's session node and to the connection's
 * battery, connection-state and programming-channel events, each of which calls Refresh. DoRefresh
 * re-subscribes first, then works out side availability, connection, password and image path and
 * passes them to View.UpdateImage.
 */
using System.Collections.Specialized;

using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    public class ImagePresenter : BaseImagePresenter
    {
        private ISessionSide _sessionSide;

        protected override void DoDisposeManagedResources()
        {
            CleanUp();
            base.DoDisposeManagedResources();
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();
            RefreshSessionSideNode();
        }

        protected override void InitializeView()
        {
            base.InitializeView();
            Refresh();
        }

        void CleanUp()
        {
            // Connection handlers can be removed only when a session exists.
            if (Session != null)
            {
                Session.Connection.HiBatteryStateChanged -= Connection_Changed;
                Session.Connection.HiConnectionStateChanged -= Connection_Changed;
                Session.Connection.ProgrammingChannelConfigurationChanged -= Connection_Changed;
            }

            if (_sessionSide != null)
            {
                _sessionSide.NodeChanged -= Connection_Changed;
                _sessionSide = null;
            }
        }

        /// <summary>
        /// Calling CleanUp first keeps repeated calls, one per refresh, from piling up duplicate
        /// handlers.
        /// </summary>
        void RefreshSessionSideNode()
        {
            // unregister events
            CleanUp();

            if (Session != null)
            {
                // Only Left and Right map to a session side. None and any other value leave no
                // side node, and DoRefresh then leaves the view untouched.
                switch (Side)
                {
                    case Side.None:
                        _sessionSide = null;
                        break;
                    case Side.Left:
                        _sessionSide = Session[Side.Left];
                        break;
                    case Side.Right:
                        _sessionSide = Session[Side.Right];
                        break;
                    default:
                        _sessionSide = null;
                        break;
                }

                // register events
                if (_sessionSide != null)
                {
                    _sessionSide.NodeChanged += Connection_Changed;
                }

                // Connection events are hooked even when there is no side node.
                Session.Connection.HiBatteryStateChanged += Connection_Changed;
                Session.Connection.HiConnectionStateChanged += Connection_Changed;
                Session.Connection.ProgrammingChannelConfigurationChanged += Connection_Changed;
            }
        }

        void Connection_Changed(object sender, System.EventArgs e)
        {
            Refresh();
        }

        protected override void DoRefresh()
        {
            RefreshSessionSideNode();

            if (_sessionSide != null)
            {
                // When the side is not available, the view still gets a null path with every flag
                // false.
                bool isSideAvailable = Session.AvailableSides.Contains((Sides)Side);
                bool isConnected = false;
                bool passwordAvailable = false;
                string imagePath = null;
                if (isSideAvailable)
                {
                    // Only the Real connection state counts as connected.
                    isConnected = Session.Connection.Data.GetHIConnectionState(Side) == ConnectionState.Real;
                    passwordAvailable = Session.Connection.Data.HasPassword(Side);

                    var acousticIdentifiers = Session[Side].Acoustics.Data.Current;
                    // The ids of the side's current acoustics entries feed the image lookup,
                    // together with the instrument's marketing-name id and the side.
                    var identifiers = new StringCollection();
                    foreach (var item in acousticIdentifiers)
                    {
                        identifiers.Add(item.Value.Id);
                    }

                    var category = _sessionSide.Instrument.Data.MarketingName.Id;

                    imagePath = Context.SapphireResourceService.GetHIImagePathForConnectionView(category, Side, identifiers);
                }

                View.UpdateImage(imagePath, isSideAvailable, isConnected, passwordAvailable, Side);
            }
        }
    }
}
