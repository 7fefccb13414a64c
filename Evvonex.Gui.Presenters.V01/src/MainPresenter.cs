using System;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    ///     The main presenter.
    /// </summary>
    public abstract class MainPresenter : BaseMainPresenter
    {
        /// <summary>
        ///     Initializes a new instance of the <b>MainPresenter</b> class.
        /// </summary>
        protected MainPresenter()
        {
            // Registered here in the constructor and again in DoInitialize;
            // DoDisposeManagedResources unregisters it.
            GlobalExceptionHandler.RegisterUnhandledExceptionHandler(this);
        }

        /// <summary>
        ///     <b>Initializes the object.</b><br />
        ///     Method must be override to do de initialization of the derived class
        ///     instead of the constructor.
        /// </summary>
        protected override void DoInitialize()
        {
            base.DoInitialize();

            GlobalExceptionHandler.RegisterUnhandledExceptionHandler(this);

            // Make sure the session is available.
            var session = Session;

            // Marked as not initialized while the preferences below are loaded.
            RuntimePreferences.IsInitialized = false;

            // Load preferences
            Session.Preferences.Data.LoadPreferences();
            using (var noahUserPreferences = FacadeV01.GetDisposableNoahUserPreferencesStore())
            {
                // A stored language is used as the current culture; when none is stored, the
                // fallback language is written back as the preference.
                if (!String.IsNullOrEmpty(noahUserPreferences.Language))
                {
                    // Set Application strings FallbackLanguage to the preference
                    ApplicationStrings.CurrentCulture = noahUserPreferences.Language;
                }
                else
                {
                    using (var noahUserPreferencesEditor = FacadeV01.GetDisposableNoahUserPreferencesEditor())
                    {
                        noahUserPreferencesEditor.Language = ApplicationStrings.FallbackLanguage.Culture;
                    }
                }
            }

            // The business-layer strings are translated only after the culture is set above.
            Session.Data.TranslateBLStrings();
        }

        /// <summary>
        ///     Override this method to do most of the managed resources disposing.
        /// </summary>
        protected override void DoDisposeManagedResources()
        {
            GlobalExceptionHandler.UnregisterUnhandledExceptionHandler();
            base.DoDisposeManagedResources();
        }

        /// <summary>
        ///     Called when the state is changed.
        /// </summary>
        /// <param name="stateId"> The id of the state. </param>
        /// <param name="oldStateId"> The id of the old state, or null if no old state exists. </param>
        protected override void OnStateChanged(string stateId, string oldStateId)
        {
            base.OnStateChanged(stateId, oldStateId);

            // Only a toolbar view that implements IToolBarView is told the new state; other views
            // are skipped.
            if (ToolBarPresenter != null)
            {
                var toolbarView = ToolBarPresenter.View as IToolBarView;
                if (toolbarView != null)
                {
                    toolbarView.SetCurrentState(stateId);
                }
            }
        }
    }
}
