using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.WinForms;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Presenter for startup UI implementation of <see cref="MainPresenter"/>.
    /// </summary>
    public class StartupMainPresenter : MainPresenter
    {
        /// <summary>
        /// Returns the id of the state activated when the specified state is deactivated; otherwise, <see langword="null"/>.
        /// </summary>
        /// <param name="previouslyActiveStateId">The previously active state id.</param>
        /// <returns>
        /// The id of the state activated when the specified state is deactivated; otherwise, <see langword="null"/>.
        /// </returns>
        public override string GetInitialStateId(string previouslyActiveStateId)
        {
            // Always the same state, whatever state was active before; the argument is not read.
            return "stateStartup";
        }

        /// <summary>
        /// Gets a value indicating whether HA needs the main view.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if HA needs the main view; otherwise, <see langword="false"/>.
        /// </value>
        public override bool HasNeedForMainView
        {
            get
            {
                // Defaults to true, so any one pending startup condition keeps the main view.
                bool needed = true;

                // The main view is dropped only when nothing is pending: no age-group change, no
                // new audiogram, no REM data that is new and not yet imported, no detection to
                // start and no selection to start. This is the same REM test that the message
                // methods use to decide whether to report.
                if (!Session.Client.Data.HasAgeGroupChangedSinceTheLastSessionOpening
                        && !Session.Client.Audiometry.Data.HasAudiogramChangedSinceTheLastSessionOpening
                        && (!Session.Client.RemData.Data.HaveRemDataSinceTheLastSessionOpening || Session.Client.RemData.Data.HaveOfficeRemDataBeenImported)
                        && !Session.Data.MustStartDetection
                        && !FmiHelpers.MustStartSelection)
                {
                    needed = false;
                }
                return needed;
            }
        }

        /// <summary>
        /// Initializes some device data just after the main view has been set.
        /// </summary>
        /// <remarks>
        /// This step is executed after InitializeData, HandlePresenterBindings, BindToData and
        /// after the main view is created and set. This method is called for every main presenter.
        /// </remarks>
        public override void InitializeAfterMainView()
        {
            // The base step has to run first, because the messages and commands below depend on
            // the main view being set.
            base.InitializeAfterMainView();

            // The finally block refreshes the session even when a dialog or a command throws, so
            // the code after it never runs on a stale session.
            try
            {
                if (RuntimePreferences.UIMode == UIMode.Default)
                {
                    // Note: Timing issue. main view must be set to do some displays only in default UI mode
                    // to avoid wrong display.
                    DisplayStartupMessages();
                }

                // Start detection if needed.
                StartDetectionIfNeeded();

                // Start selection if needed by COMMON mode.
                StartSelectionIfNeeded();
            }
            finally
            {
                // The active session is held while the cached one is discarded and read again
                // through the getter. Later steps then see whatever changed during detection,
                // selection or the dialogs.
                using (Context.GetActiveSession<ISession>())
                {
                    DiscardSession();
                    _ = Session;
                }
            }

            // This runs after the session refresh, so the easy fit flags and imports work on
            // current data.
            if (RuntimePreferences.UIMode != UIMode.Default)
            {
                // Note: Timing issue. Main view always exists in easy fit mode, so message displays always.
                DisplayEasyfitStartupMessagesAndResolveConflicts();
            }

            // The main presenter calls this step itself, after the main view work is done.
            InitializeWithoutMainView();
        }

        /// <summary>
        /// Initializes some device data just after the views without the main view are set.
        /// </summary>
        /// <remarks>
        /// This step is executed after InitializeData, HandlePresenterBindings, BindToData and
        /// after the views without the main view are set.
        /// This method is called after the InitializeAfterMainView for the main presenter only,
        /// otherwise this method is called directly after HandlePresenterBindings and BindToData.
        /// </remarks>
        public override void InitializeWithoutMainView()
        {
            base.InitializeWithoutMainView();

            // The state machine is loaded only after easy fit has had the chance to start fitting,
            // because that can change the session state that picks the state machine file.
            using (Log.GetIndenter("StartupStatePresenter.LoadStateMachine()"))
            {
                // Start easy fit if needed.
                StartEasyFitIfNeeded();

                // Load the state machine, except in easy fit mode when no side is available.
                if (RuntimePreferences.UIMode != UIMode.EasyFit || !Session.AvailableSides.HasNone)
                {
                    // Not loaded in easy fit mode when no side is available. In that case the
                    // no-fitting command has already run in StartEasyFitIfNeeded.
                    LoadStateMachine();
                }
            }
        }

        protected override BaseCommandHandlers CreateCommandHandlersInstance()
        {
            return new StartupCommandHandlers(this);
        }

        /// <summary>
        /// Loads the StateMachine.
        /// </summary>
        protected virtual void LoadStateMachine()
        {
            using (ISession session = Context.GetActiveSession<ISession>())
            {
                // Easy fit mode always uses its own file. Otherwise a Default session state picks
                // the prefitting machine, and any other state picks the fitting machine.
                var command = ((VclContext)Context).ActionManager.GetCommand<ComplexCommand>(Constants.Commands.cmdLoadStateMachine.ToString());
                if (RuntimePreferences.UIMode == UIMode.EasyFit)
                {
                    command.CommandOptions = "StateMachine.EasyFit.Pharos.xml";
                }
                else
                {
                    command.CommandOptions = session.Data.SessionState == SessionState.Default ? "StateMachine.Prefitting.xml" : "StateMachine.Fitting.Pharos.xml";
                }

                command.Execute();
            }
        }

        /// <summary>
        /// Displays easy fit startup messages for new data and ask user conflict resolution.
        /// </summary>
        /// <remarks>
        /// All cases and corresponding messages are detailed in easy fit project/USE Cases/014 - Startup.
        /// </remarks>
        protected void DisplayEasyfitStartupMessagesAndResolveConflicts()
        {
            Log.DebugFlow("DisplayEasyfitStartupMessagesAndResolveConflicts()");

            // The REM flag counts only when REM data are new and have not been imported yet. Data
            // that are already imported never trigger a message.
            bool agegroup = Session.Client.Data.HasAgeGroupChangedSinceTheLastSessionOpening;
            bool rem = Session.Client.RemData.Data.HaveRemDataSinceTheLastSessionOpening && !Session.Client.RemData.Data.HaveOfficeRemDataBeenImported;
            bool audiogram = Session.Client.Audiometry.Data.HasAudiogramChangedSinceTheLastSessionOpening;

            if (audiogram || rem || agegroup)
            {
                // New data are imported before the dialog opens, so the question about re-applying
                // targets refers to data that are already loaded.
                if (audiogram)
                {
                    // No ask setback has to be here.
                    Session.Client.Audiometry.Data.ImportNewestOfficeAudiogram();
                }
                if (rem)
                {
                    // No ask setback has to be here.
                    // No dialog has to ask user to pick between custom and indepedent behavior during startup. Rem are applied on starter rem values.
                    Session.Client.RemData.Data.ImportOfficeRemData(RemDataType.NonSpecific);
                    Session.Client.RemData.Data.ImportOfficeRemData(RemDataType.Specific);
                }

                using (var message = PresenterProvider.CreateAndInitializePresenter<MessageBoxDialogPresenter>("MessageBoxDialogPresenter", this, "StateView"))
                {
                    message.View.Token = Tokens.DLT_INFORMATION;
                    // The message is built up line by line: a heading, one line for each kind of
                    // new data, then the question on its own paragraph. For example, a new
                    // audiogram plus an age-group change gives the heading, two lines and the
                    // question.
                    message.lblMessage.Token = Tokens.MSG_EASY_NEW_DATA_IMPORTED;
                    if (audiogram)
                    {
                        message.lblMessage.Token = Token.MergeWithNewLine(message.lblMessage.Token.Value, Tokens.MSG_EASY_AUDIOGRAM_NEW_AVAILABLE);
                    }

                    if (rem)
                    {
                        message.lblMessage.Token = Token.MergeWithNewLine(message.lblMessage.Token.Value, Tokens.MSG_EASY_REM_NEW_AVAILABLE);
                    }

                    if (agegroup)
                    {
                        message.lblMessage.Token = Token.MergeWithNewLine(message.lblMessage.Token.Value, Tokens.MSG_EASY_AGE_GROUP_CHANGED);
                    }

                    message.lblMessage.Token = Token.MergeWithTwoNewLines(message.lblMessage.Token.Value, Tokens.MSG_EASY_ASK_SET_TO_TARGET);
                    message.Icon = Gui.Views.V01.Types.MessageBoxIcon.Question;
                    message.btnOK.Visible = true;
                    message.btnOK.Token = Tokens.BTN_YES;
                    message.btnCancel.Visible = true;
                    message.btnCancel.Token = Tokens.BTN_NO;
                    message.Show();

                    // One Yes/No answer covers both audiogram and REM. Each is applied only when
                    // its data asks for a resolution. No Tokens.BTN_YES result is taken as
                    // DoNotApply.
                    if (audiogram && Session.Client.Audiometry.Data.MustAskForResolution)
                    {
                        Session.Client.Audiometry.Data.Apply(message.DialogResult.Value == Tokens.BTN_YES
                            ? AudiometryDataEditingResolution.ApplyInstantly
                            : AudiometryDataEditingResolution.DoNotApply);
                    }

                    if (rem && Session.Client.RemData.Data.MustAskForResolution)
                    {
                        Session.Client.RemData.Data.Apply(message.DialogResult.Value == Tokens.BTN_YES
                            ? RemDataEditingResolution.ApplyInstantly
                            : RemDataEditingResolution.DoNotApply);
                    }
                }
            }
        }

        /// <summary>
        /// Displays startup messages for new data.
        /// </summary>
        protected void DisplayStartupMessages()
        {
            Log.DebugFlow("DisplayStartupMessages()");

            // Age group has changed
            if (Session.Client.Data.HasAgeGroupChangedSinceTheLastSessionOpening)
            {
                // The age-group notice is shown as its own dialog, before the data notice, with a
                // single OK button.
                using (var message = PresenterProvider.CreateAndInitializePresenter<MessageBoxDialogPresenter>("MessageBoxDialogPresenter", this, "StateView"))
                {
                    message.View.Token = Tokens.DLT_INFORMATION;
                    message.lblMessage.Token = Tokens.MSG_AGE_GROUP_CHANGED;
                    message.Icon = Gui.Views.V01.Types.MessageBoxIcon.Question;
                    message.btnOK.Visible = false;
                    message.btnCancel.Token = Tokens.BTN_OK;
                    message.lblMessage.Token = Tokens.MSG_AGE_GROUP_CHANGED;
                    message.Show();
                }
            }

            // The audiogram has changed OR REM DATA ARE NEW AND NOT ALREADY DOWNLOADED
            bool audiogram = Session.Client.Audiometry.Data.HasAudiogramChangedSinceTheLastSessionOpening;
            bool rem = Session.Client.RemData.Data.HaveRemDataSinceTheLastSessionOpening && !Session.Client.RemData.Data.HaveOfficeRemDataBeenImported;
            // When both audiogram and REM data are new, they share one dialog with the two
            // messages separated by a blank line.
            if (audiogram || rem)
            {
                using (var message = PresenterProvider.CreateAndInitializePresenter<MessageBoxDialogPresenter>("MessageBoxDialogPresenter", this, "StateView"))
                {
                    message.View.Token = Tokens.DLT_INFORMATION;
                    if (audiogram)
                    {
                        if (rem)
                        {
                            message.lblMessage.Token = Token.MergeWithTwoNewLines(Tokens.MSG_AUDIOGRAM_NEW_AVAILABLE, Tokens.MSG_REM_NEW_AVAILABLE);
                        }
                        else
                        {
                            message.lblMessage.Token = Tokens.MSG_AUDIOGRAM_NEW_AVAILABLE;
                        }
                    }
                    else
                    {
                        message.lblMessage.Token = Tokens.MSG_REM_NEW_AVAILABLE;
                    }
                    message.Icon = Gui.Views.V01.Types.MessageBoxIcon.Question;
                    message.btnOK.Visible = false;
                    message.btnCancel.Token = Tokens.BTN_OK;
                    message.Show();
                }
            }
        }

        /// <summary>
        /// Start detection if can.
        /// </summary>
        private void StartDetectionIfNeeded()
        {
            Log.DebugFlow("StartDetectionIfNeeded()");

            // The command runs only when the session flag asks for it. Otherwise nothing happens.
            if (Session.Data.MustStartDetection)
            {
                // Go to detection tab if session state is after first detection
                var command = ((VclContext)Context).ActionManager.GetCommand<SimpleCommand>(Constants.Commands.cmdStartDetection.ToString());
                command.Execute();
            }
        }

        /// <summary>
        /// Start selection if can.
        /// </summary>
        private void StartSelectionIfNeeded()
        {
            Log.DebugFlow("StartSelectionIfNeeded()");

            // Selection starts through the command rather than by switching tabs directly, so that
            // the failure mode initialization also runs.
            if (FmiHelpers.MustStartSelection)
            {
                // Go to selection tab by command to include failure mode initialization process.
                var command = ((VclContext)Context).ActionManager.GetCommand<SimpleCommand>(Constants.Commands.cmdStartHeadsetSelectionTest.ToString());
                command.Execute();
            }
        }

        /// <summary>
        /// Starts easy fit.
        /// </summary>
        private void StartEasyFitIfNeeded()
        {
            Log.DebugFlow("StartEasyFitIfNeeded()");

            // Only a fresh easy fit session (Default state) is either started or marked as no
            // fitting. Other session states are left as they are.
            if (RuntimePreferences.UIMode == UIMode.EasyFit && Session.Data.SessionState == SessionState.Default)
            {
                if (Session.Data.AvailableSides.HasNone)
                {
                    // Detection has not been launched, or screeners are still failed.
                    // Display in all panels "fail screening test".
                    var command = ((VclContext)Context).ActionManager.GetCommand<SimpleCommand>(Constants.Commands.cmdEasyFitNoFitting.ToString());
                    command.Execute();
                }
                else
                {
                    Session.Data.StartFitting();
                }
            }
        }
    }
}
