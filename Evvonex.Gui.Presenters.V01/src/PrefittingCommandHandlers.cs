/*
 * Connects the prefitting window's global commands to their handlers and keeps each command's
 * enabled, checked and visible state in step with the session. DoInitialize registers the mute
 * toggles for both sides, the sound player and sound studio commands, and the report, homepage,
 * help, family selection, reinitialize and test commands, then subscribes to session, connection
 * and testbox events. DoDisposeManagedResources unregisters every one of those commands. A mute
 * toggle writes straight to the instrument. When that write fails, the connection dialog is shown
 * on the main thread, and the field _unwrittenMute lets that dialog flip the button back if
 * nothing was written. The sound player presenter sits in a static field, so all instances share
 * one open player.
 */
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.Common;
using static Evvonex.Gui.Common.Constants;
using Evvonex.Gui.Common.WinForms;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Reports.V01;
using Evvonex.Gui.Views;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using System;
using System.Collections.Generic;
using Side = Evvonex.Common.Side;

namespace Evvonex.Gui.Presenters.V01
{
    public partial class PrefittingCommandHandlers : StartupCommandHandlers
    {
        /// <summary>
        /// Static, so it outlives any single handler instance; null means no player window is open,
        /// which RegisterToggleSoundPlayer uses for the toggle's initial checked state.
        /// </summary>
        private static SoundPlayerPresenter _soundPlayerPresenter;

        /// <summary>
        /// Filled by RegisterMute for both sides; UpdateMute indexes it by side, so it must not run
        /// before RegisterMute has stored both entries.
        /// </summary>
        private Dictionary<Side, ToggleCommand> _muteCommands = new Dictionary<Evvonex.Common.Side, ToggleCommand>();
        // The mute button whose write failed; the connection dialog closed without writing it takes it back.
        private ToggleCommand _unwrittenMute;

        public PrefittingCommandHandlers(Presenter owner)
            : base(owner)
        {
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();

            using (Log.TraceDetails("Registering the global command handlers."))
            {
                try
                {
                    // Must come before the NodeChanged subscription below, because
                    // Session_NodeChanged calls UpdateMute, which reads _muteCommands.
                    RegisterMute();

                    RegisterToggleSoundPlayer();
                    RegisterStartSoundStudio();

                    // CreateReport
                    Context.RegisterSimpleCommand(Commands.CreateReport, CommandHandler_Print, Precondition_CommitCurrentState);

                    // OpenHomepage
                    Context.RegisterSimpleCommand(Commands.OpenHomepage, CommandHandler_OpenHomepage);

                    // OpenHelpFile
                    Context.RegisterComplexCommand(Commands.OpenHelpFile, CommandHandler_OpenHelp);

                    // ActivateFamilySelection
                    Context.RegisterSimpleCommand(Commands.ActivateFamilySelection, CommandHandler_ActivateFamilySelectionWithConfirmation);

                    // ReinitializeFitting
                    Context.RegisterSimpleCommand(Commands.ReinitializeFitting, CommandHandler_ReinitializeFittingWithConfirmation, Precondition_CommitCurrentState);

                    // Testbox
                    Context.RegisterSimpleCommand(Commands.StartTest, CommandHandler_Testbox, Precondition_CommitCurrentState);
                    // Sets the test command's enabled state once here; Testbox_NodeChanged
                    // refreshes it whenever the testbox node changes.
                    UpdateTestbox();
                    // The fitting module opens only on a started fitting (as the startup module chooses it).
                    Context.ActionManager.GetCommand<SimpleCommand>(Commands.Fitting.ToString()).Enabled = Session.Data.SessionState == SessionState.Fitting;

                    // Subscriptions come last, so no event handler runs before the commands it
                    // updates are registered.
                    Session.NodeChanged += Session_NodeChanged;
                    Session.Connection.WritingToHIFailed += Session_Connection_WritingToHIFailed;
                    Session.Testbox.NodeChanged += Testbox_NodeChanged;
                }
                catch (Exception e)
                {
                    Log.Error(e, "Failed to register the global command handlers.");
                    // Rethrows after logging, so a failed registration stops initialization and
                    // the connection check below does not run.
                    throw;
                }
            }

            // Reached only when all registrations and subscriptions succeeded.
            Session.Connection.Data.CheckForConnectionFailedCondition();
        }

        protected override void DoDisposeManagedResources()
        {
            using (Log.TraceDetails("Unregistering the global command handlers."))
            {
                try
                {
                    Session.NodeChanged -= Session_NodeChanged;
                    Session.Connection.WritingToHIFailed -= Session_Connection_WritingToHIFailed;

                    // Testbox
                    Context.UnregisterSimpleCommand(Commands.StartTest, CommandHandler_Testbox);

                    // ReinitializeFitting
                    Context.UnregisterSimpleCommand(Commands.ReinitializeFitting, CommandHandler_ReinitializeFittingWithConfirmation);

                    // ActivateFamilySelection
                    Context.UnregisterSimpleCommand(Commands.ActivateFamilySelection, CommandHandler_ActivateFamilySelectionWithConfirmation);

                    // OpenHelpFile
                    Context.UnregisterComplexCommand(Commands.OpenHelpFile, CommandHandler_OpenHelp);

                    // OpenHomepage
                    Context.UnregisterSimpleCommand(Commands.OpenHomepage, CommandHandler_OpenHomepage);

                    // CreateReport
                    Context.UnregisterSimpleCommand(Commands.CreateReport, CommandHandler_Print);

                    UnregisterMute();

                    UnregisterToggleSoundPlayer();
                    UnregisterStartSoundStudio();
                }
                catch (Exception e)
                {
                    Log.Error(e, "Failed to unregister the global command handlers.");
                    throw;
                }
            }

            // Base disposal runs after the handlers are removed, mirroring DoInitialize, where the
            // base runs first.
            base.DoDisposeManagedResources();
        }

        private void RegisterMute()
        {
            Log.DebugDetails("Registering mute handler");
             // Maps each side to its toggle command id; UnregisterMute builds the same table to
             // find the same commands.
             Dictionary<Side,string> lear = new Dictionary<Side, string>();
            lear.Add(Side.Left, Commands.ToggleMuteLeft.ToString());
            lear.Add(Side.Right, Commands.ToggleMuteRight.ToString());

            foreach (Side instrument in Sides.Both)
            {
                var toggleCommand = Context.ActionManager.GetCommand<ToggleCommand>(lear[instrument]);
                toggleCommand.RegisterHandler(HandleMute);

                // The handler is attached for both sides, but the instrument is read only for
                // sides the session has, since Session[side] is only used for available sides.
                if (Session.AvailableSides.Contains(instrument))
                {
                    toggleCommand.CheckedInitial = Session[instrument].Instrument.Effects.Mute.StateIs(MuteState.Muting);
                }

                _muteCommands[instrument] = toggleCommand;
            }
            // Also disables the toggle of any side the session lacks, which the loop above leaves
            // untouched.
            UpdateMute();
        }

        private void UnregisterMute()
        {
            Log.DebugDetails("Unregistering mute handler");
            Dictionary<Side,string> lear = new Dictionary<Side, string>();
            lear.Add(Side.Left, Commands.ToggleMuteLeft.ToString());
            lear.Add(Side.Right, Commands.ToggleMuteRight.ToString());

            foreach (Side instrument in Sides.Both)
            {
                var toggleCommand = Context.ActionManager.GetCommand<ToggleCommand>(lear[instrument]);
                toggleCommand.UnregisterHandler(HandleMute);
            }
        }

        /// <summary>
        /// Finds the side from the command id; an id matching neither mute command leaves
        /// Side.NotSpecified and nothing is written.
        /// </summary>
        private void HandleMute(ToggleAction action)
        {
            if (action != null && action.Command != null)
            {
                Side instrument = Side.NotSpecified;

                if (action.Command.CommandId == Commands.ToggleMuteRight.ToString())
                {
                    instrument = Side.Right;
                }
                else if (action.Command.CommandId == Commands.ToggleMuteLeft.ToString())
                {
                    instrument = Side.Left;
                }

                if (instrument != Side.NotSpecified)
                {
                    // SetState reports whether the write succeeded; on success the pending button
                    // is cleared, on failure it is remembered. Example: Left is checked, the write
                    // fails, so _unwrittenMute holds the Left command with Checked true, and
                    // DisplayConnectionController later sets it back to false unless the status is
                    // "Written".
                    _unwrittenMute = Session[instrument].Instrument.Effects.Mute.SetState(action.Command.Checked ? MuteState.Muting : MuteState.Off) ? null : action.Command;

                    MuteState state = Session[instrument].Instrument.Effects.Mute.GetState(); // fetch it to see if HI wrote it correctly

                    // almost by mistake, but importantly: we are NOT going to check any feedback, because the action wouldn't make sense otherwise...

                }
            }
        }

        /// <summary>
        /// Runs at registration and on every session node change: a side missing from
        /// AvailableSides gets a disabled button, and an available side gets its checked state
        /// reread from the instrument's mute state.
        /// </summary>
        protected void UpdateMute()
        {
            foreach (Side side in Sides.Both)
            {
                _muteCommands[side].Enabled = Session.AvailableSides.Contains(side);

                if (_muteCommands[side].Enabled)
                {
                    _muteCommands[side].CheckedInitial = Session[side].Instrument.Effects.Mute.StateIs(MuteState.Muting);
                }
            }
        }

        /// <summary>
        /// Runs the prepare command before the start command, in that order, on each StartTest.
        /// </summary>
        private void CommandHandler_Testbox(SimpleAction action)
        {
            using (Log.GetIndenter("CommandHandler_Testbox"))
            {
                Context.ActionManager.GetCommand<SimpleCommand>(Commands.PreparePureToneTest.ToString()).Execute();
                Context.ActionManager.GetCommand<SimpleCommand>(Commands.StartPureToneTest.ToString()).Execute();
            }
        }

        private void UpdateTestbox()
        {
            Context.ActionManager.GetCommand<SimpleCommand>(Commands.StartTest.ToString()).Enabled = Session.Testbox.Data.CanPerformMeasurement;
        }

        private void CommandHandler_Print(SimpleAction action)
        {
            CommandHandler_Print(Owner);
        }

        /// <summary>
        /// Static so other presenters can open the report selection dialog with their own owner;
        /// the presenter is disposed as soon as Show returns.
        /// </summary>
        internal static void CommandHandler_Print(Presenter owner)
        {
            using (ReportSelectionDialogPresenter presenter = PresenterProvider.CreateAndInitializePresenter<ReportSelectionDialogPresenter>("ReportSelectionDialogPresenter", owner))
            {
                presenter.Show();
            }
        }

        private void RegisterToggleSoundPlayer()
        {
            Log.DebugDetails("Registering ToggleSoundPlayer handler");

            var toggleCommand = Context.ActionManager.GetCommand<ToggleCommand>(Commands.ToggleSoundPlayer.ToString());
            toggleCommand.RegisterHandler(CommandHandler_ToggleSoundPlayer);

            // Because the field is static, a player opened earlier is still reflected here as
            // checked.
            toggleCommand.CheckedInitial = _soundPlayerPresenter != null;

            // Hidden when sound studio is available, while RegisterStartSoundStudio shows its
            // command only in that case, so at most one of the two commands is visible.
            toggleCommand.Visible = SoundPlayerPresenter.FilesExist() && !SoundStudioPresenter.IsAvailable;
        }

        private void UnregisterToggleSoundPlayer()
        {
            Log.DebugDetails("Unregistering ToggleSoundPlayer handler");

            var toggleCommand = Context.ActionManager.GetCommand<ToggleCommand>(Commands.ToggleSoundPlayer.ToString());
            toggleCommand.UnregisterHandler(CommandHandler_ToggleSoundPlayer);
        }

        /// <summary>
        /// Alternates on each action: with no player open it creates and shows one; otherwise it
        /// closes the open player and disposes it.
        /// </summary>
        private void CommandHandler_ToggleSoundPlayer(ToggleAction action)
        {
            if (action != null && action.Command != null)
            {
                if (_soundPlayerPresenter == null)
                {
                    _soundPlayerPresenter = PresenterProvider.CreateAndInitializePresenter<SoundPlayerPresenter>("SoundPlayerPresenter", BasePresenter.MainPresenter);

                    IDialogViewContainer viewContainer = _soundPlayerPresenter.CreateDialogViewContainer();
                    viewContainer.LockMinimumSize();
                    viewContainer.LocateAtMousePointer();
                    // Lets closing the player window itself bring the toggle back in line, through
                    // SoundPlayerClosed.
                    viewContainer.DialogClosed += SoundPlayerClosed;

                    _soundPlayerPresenter.Show();
                }
                else
                {
                    _soundPlayerPresenter.Close();

                    BaseCommandHandlers.DisposeSafely(ref _soundPlayerPresenter);
                }
            }
        }

        /// <summary>
        /// Acts only while the toggle is still checked: it unchecks the toggle, detaches itself
        /// from the dialog and disposes the shared player.
        /// </summary>
        private void SoundPlayerClosed(object sender, EventArgs eventArgs)
        {
            var toggleCommand = Context.ActionManager.GetCommand<ToggleCommand>(Commands.ToggleSoundPlayer.ToString());
            if (toggleCommand.Checked)
            {
                toggleCommand.CheckedInitial = false;

                ((IDialogViewContainer)_soundPlayerPresenter.ViewContainer).DialogClosed -= SoundPlayerClosed;

                BaseCommandHandlers.DisposeSafely(ref _soundPlayerPresenter);
            }
        }

        private void RegisterStartSoundStudio()
        {
            Log.DebugDetails("Registering StartSoundStudio handler");

            var simpleCommand = Context.ActionManager.GetCommand<SimpleCommand>(Commands.StartSoundStudio.ToString());
            simpleCommand.RegisterHandler(CommandHandler_StartSoundStudio);

            simpleCommand.Visible = SoundStudioPresenter.IsAvailable;
        }

        private void UnregisterStartSoundStudio()
        {
            Log.DebugDetails("Unregistering StartSoundStudio handler");

            var simpleCommand = Context.ActionManager.GetCommand<SimpleCommand>(Commands.StartSoundStudio.ToString());
            simpleCommand.UnregisterHandler(CommandHandler_StartSoundStudio);
        }

        /// <summary>
        /// Sound studio is started as a separate flow with no state kept here, unlike the sound
        /// player, which is tracked by its toggle.
        /// </summary>
        private void CommandHandler_StartSoundStudio(SimpleAction action)
        {
            SoundStudioPresenter.Start();
        }

        internal static void CommandHandler_OpenHelp(ComplexAction action)
        {
            HelpHelper.Open(action.Command.CommandOptions);
        }

        /// <summary>
        /// Inserts the localized homepage token into the template; when the token text is blank,
        /// the trimmed result equals the bare prefix, so a warning is logged instead of starting a
        /// process.
        /// </summary>
        internal static void CommandHandler_OpenHomepage(SimpleAction action)
        {
            Token token = new Token("http://{0}", Tokens.MNU_HOMEPAGE);

            if (token.Text.Trim() != "http://")
            {
                System.Diagnostics.Process.Start(token.Text);
            }
            else
            {
                Log.Warning("No link to your homepage has been defined!");
            }
        }

        private void Session_NodeChanged(object sender, EventArgs e)
        {
            UpdateMute();
        }

        /// <summary>
        /// The failure is handed to the main thread through ThreadHelper, so the dialog is shown
        /// there rather than inside the event call.
        /// </summary>
        private void Session_Connection_WritingToHIFailed(object sender, EventArgs e)
        {
            using (Log.GetIndenter("Session_Connection_WritingToHIFailed"))
            {
                DisplayConnectionControllerAsynchronously();
            }
        }

        private void Testbox_NodeChanged(object sender, EventArgs e)
        {
            UpdateTestbox();
        }

        private void DisplayConnectionControllerAsynchronously()
        {
            ThreadHelper.ExecuteAsynchronouslyOnMainThread(DisplayConnectionController);
        }

        /// <summary>
        /// Shows the connection dialog and then settles a pending mute button; exceptions are
        /// logged as fatal and not rethrown, since this runs as a queued main-thread call with no
        /// caller to catch them.
        /// </summary>
        private void DisplayConnectionController()
        {
            try
            {
                using (Log.GetIndenter("DisplayConnectionController"))
                {
                    using (ConnectionControllerStatePresenter presenter = PresenterProvider.CreateAndInitializePresenter<ConnectionControllerStatePresenter>("ConnectionControllerStatePresenter", Owner))
                    {
                        presenter.Show();
                        // Nothing was written unless a retry wrote it (not after Cancel or the flow's abort): the mute button shows again what the instrument holds.
                        if (Session.Connection.Data.Status != "Written" && _unwrittenMute != null)
                        {
                            _unwrittenMute.CheckedInitial = !_unwrittenMute.Checked;
                        }
                        // Cleared in every case, so a later dialog cannot revert a button from an
                        // earlier failed write.
                        _unwrittenMute = null;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "Failed to start the connection controller flow.");
            }
        }
    }
}
