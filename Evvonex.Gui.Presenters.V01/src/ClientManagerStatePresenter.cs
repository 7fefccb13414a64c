/*
 * Hosts the client list page and a standalone audiogram page. Initialization clears visited states
 * and closes any open client through the CLOSE_CLIENT_AS_AUTO command. It also registers the
 * import-all-clients command and a language-change handler that reloads the client list, and
 * disposal undoes both. The new-fitting and follow-up buttons are wired only while the state is
 * active and forward to their commands in the action manager.
 */
using System;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Vcl.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.Presenters.V01
{
    public partial class ClientManagerStatePresenter : FrameStatePresenter
    {
        public ITrigger btnStartNewFitting;
        public ITrigger btnStartFollowUp;
        
        private ClientManagerPagePresenter clientPage = null;

        protected override void DoInitialize()
        {
            // Visited states are cleared before the base initialization runs.
            RuntimePreferences.ClearVisitedStates();

            base.DoInitialize();

            ApplicationStrings.LanguageChanged += ApplicationStrings_LanguageChanged;

            Context.RegisterSimpleCommand(Constants.Commands.IMPORT_ALL_CLIENTS, CommandHandler_ImportClients);

            ((VclContext)Context).ActionManager.GetCommand<SimpleCommand>(Constants.Commands.CLOSE_CLIENT_AS_AUTO.ToString()).Execute();

            // The client page is given this presenter as its parent so it can reach the state.
            clientPage = AddPage<ClientManagerPagePresenter>(Tokens.NAV_SUB_CLIENT, true);
            clientPage.ParentStatePresenter = this;
            AddPage<StandaloneAudiogramPagePresenter>(Tokens.NAV_SUB_AUDIOGRAM);
            // StateId is reset before page 0 is activated.
            StateId = null;
            ActivatePage(0, true);
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            btnStartNewFitting.Click += BtnStartNewFitting_Click;
            btnStartFollowUp.Click += BtnStartFollowUp_Click;
        }

        /// <summary>
        /// Does nothing before initialization. Otherwise the audiogram page at index 1 is
        /// uninitialized when it exists, and the selected index is saved beforehand so the check
        /// below still sees the earlier selection.
        /// </summary>
        public void DisposePresentersUsingPreviousSessions()
        {
            if(IsInitialized == true)
            {
                var activeSelectedIndex = SelectedIndex;
                if (PagePresenters[1] != null)
                {
                    UnintializePage(1);
                }

                //if work was done on the second tab, go back to the first tab, else let that drive the normal tab change udpates
                if (activeSelectedIndex==1)
                {
                    // If that tab was open, the first tab is activated instead.
                    ActivatePage(0, true);
                }
            }
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();
            btnStartNewFitting.Click -= BtnStartNewFitting_Click;
            btnStartFollowUp.Click -= BtnStartFollowUp_Click;
        }

        protected override void DoDisposeManagedResources()
        {
            Context.UnregisterSimpleCommand(Constants.Commands.IMPORT_ALL_CLIENTS, CommandHandler_ImportClients);
            ApplicationStrings.LanguageChanged -= ApplicationStrings_LanguageChanged;

            base.DoDisposeManagedResources();
        }

        /// <summary>
        /// Forwards to the START_NEW_FITTING command; this handler is attached only while the state
        /// is active.
        /// </summary>
        void BtnStartNewFitting_Click(object sender, EventArgs e)
        {
            ((VclContext)Context).ActionManager.GetCommand<SimpleCommand>(Constants.Commands.START_NEW_FITTING.ToString()).Execute();
        }

        void BtnStartFollowUp_Click(object sender, EventArgs e)
        {
            ((VclContext)Context).ActionManager.GetCommand<SimpleCommand>(Constants.Commands.START_FOLLOW_UP.ToString()).Execute();
        }

        void ApplicationStrings_LanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            ReloadAllClients();
        }

        /// <summary>
        /// Reloads only after initialization and once the client page exists.
        /// </summary>
        void ReloadAllClients()
        {
            if (IsInitialized && clientPage != null)
            {
                clientPage.ReloadAllClients();
            }
        }
    }
}
