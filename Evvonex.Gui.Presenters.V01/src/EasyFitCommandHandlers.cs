/*
 * Connects the undo, redo, per-side reset, pairing and acoustics commands of the action manager to
 * handlers, on top of the fitting command handlers. Initialization looks up each command,
 * registers its handler and sets its starting state. It then subscribes to change events on the
 * session's pairing node and transaction manager, so the matching commands are refreshed whenever
 * that data changes. Disposal reverses this, detaching the events before unregistering the
 * handlers. Between the two, the commands are held in properties and in the reset dictionary;
 * unregistering sets the properties to null, so the update methods skip them.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    ///     Command handling rules for easyfit fitting.
    /// </summary>
    public class EasyFitCommandHandlers : FittingCommandHandlers
    {
        #region Fields

        /// <summary>
        /// Maps each side to its reset command. RegisterReset fills it, and UpdateReset and
        /// UnregisterReset look commands up by side, so it must be filled before either of those
        /// runs.
        /// </summary>
        private readonly IDictionary<Side, SimpleCommand> _resetCommands = new Dictionary2<Side, SimpleCommand>();

        #endregion

        /// <summary>
        ///     Initializes a new instance of the <see cref="EasyFitCommandHandlers" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public EasyFitCommandHandlers(Presenter owner)
            : base(owner)
        {
        }

        /// <summary>
        ///     <b>Initializes the object.</b><br />
        ///     Must be override to do de initialization of the derived class
        ///     instead of the constructor.
        /// </summary>
        protected override void DoInitialize()
        {
            base.DoInitialize();

            // important command handlers handled manually
            RegisterReset();
            RegisterUndo();
            RegisterRedo();
            // Pairing must be registered before the UpdatePairing call below, which skips any
            // pairing command property that is still null.
            RegisterPairing();
            RegisterAcoustics();

            // Init command state
            UpdatePairing();

            // The easyfit mode toggle only gets its tooltip description here; this class registers
            // no handler for it.
            var easyFit = Context.ActionManager.GetCommand<ToggleCommand>(Constants.Commands.FITTING_MODE_EASYFIT.ToString());
            easyFit.Description = Tokens.MNU_TTFITTING_MODE_EASYFIT;

            /* Update state based on session data, registering for nested node changes in pairing and transactionmanager. */
            Session.Fitting.Controls.Pairing.NodeChanged += Pairing_NodeChanged;
            // Undo and redo get no initial update in this method, so their state is first set when
            // the transaction manager raises NodeChanged.
            Session.TransactionManager.NodeChanged += TransactionManager_NodeChanged;
        }

        /// <summary>
        ///     Override this method to do most of the managed resources disposing.
        /// </summary>
        protected override void DoDisposeManagedResources()
        {
            // Events are detached first, in reverse order of subscription, before the command
            // handlers and properties are cleared.
            Session.TransactionManager.NodeChanged -= TransactionManager_NodeChanged;
            Session.Fitting.Controls.Pairing.NodeChanged -= Pairing_NodeChanged;

            // UnregisterReset indexes the dictionary for both sides, so it depends on
            // RegisterReset having run.
            UnregisterReset();
            UnregisterUndo();
            UnregisterRedo();
            UnregisterPairing();
            UnregisterAcoustics();

            // Base disposal runs last, after this class has released everything it registered.
            base.DoDisposeManagedResources();
        }

        #region Reset

        /// <summary>
        /// For the left and right reset commands, registers HandleReset with a precondition that
        /// commits the current state, and an undo description made of the reset-program token
        /// followed by the side token. Each side's enabled state is set right after its
        /// registration.
        /// </summary>
        private void RegisterReset()
        {
            Log.DebugDetails("Registering reset handler");

            foreach (var command in new[]
                {
                    Tuple.Create(Side.Left, Constants.Commands.RESET_LEFT, Tokens.UNDO_LEFT),
                    Tuple.Create(Side.Right, Constants.Commands.RESET_RIGHT, Tokens.UNDO_RIGHT),
                })
            {
                // Storing the command by side is what lets UpdateReset and UnregisterReset find it
                // later.
                _resetCommands[command.Item1] = Context.ActionManager.GetCommand<SimpleCommand>(command.Item2.ToString());
                _resetCommands[command.Item1].RegisterHandler(
                                                              HandleReset,
                                                              Precondition_CommitCurrentState,
                                                              new Token(
                                                                        "{0} {1}",
                                                                        Tokens.UNDO_RESET_PROGRAM,
                                                                        command.Item3));
                UpdateReset(command.Item1);
            }
        }

        private void UnregisterReset()
        {
            Log.DebugDetails("Unregistering reset handler");

            // Removes HandleReset from both commands stored by RegisterReset.
            foreach (var side in Sides.Both)
            {
                _resetCommands[side].UnregisterHandler(HandleReset);
            }
        }

        /// <summary>
        /// Finds the side by comparing the command id with the two reset command ids; any other id
        /// leaves Side.Unspecified, and nothing happens. The data is reset only when the active
        /// slot's data for that side reports CanReset. The action description is set from the
        /// reset-program token, the session and the side before the reset is done.
        /// </summary>
        private void HandleReset(SimpleAction action)
        {
            if (action != null && action.Command != null)
            {
                var side = Side.Unspecified;
                if (action.Command.CommandId == Constants.Commands.RESET_RIGHT.ToString())
                {
                    side = Side.Right;
                }
                else if (action.Command.CommandId == Constants.Commands.RESET_LEFT.ToString())
                {
                    side = Side.Left;
                }

                var slot = Session.Fitting.Slots.Active;
                // For example, a RESET_LEFT action whose left data has CanReset false leaves both
                // the data and the action description untouched.
                if (side != Side.Unspecified && slot[side].Data.CanReset)
                {
                    action.Description = UpdateHelper.GetUndoActionToken(Tokens.UNDO_RESET_PROGRAM, Session, side);
                    slot[side].Data.Reset();
                }
            }
        }

        private void UpdateReset(Sides sides)
        {
            /* Currently the result of resetting one side does not visually appear on the screen, so the behavior of the reset command
             * buttons is as if there an undo action to be registered: As long as no undo action has been registered for a transactional
             * datanode then that node cannot be reset further. The code of the commands goes by the active slot, which if not defined,
             * is the default slot. The default slots "CanReset" flag is set to false.
             */
            var slot = Session.Fitting.Slots.Active;
            foreach (var side in sides)
            {
                var resetCommand = _resetCommands[side];
                // Disabled whenever the session has no available sides. Otherwise the side must be
                // available in the active slot and its data must report CanReset. If the slot
                // lacks the right side, the short-circuiting && disables the right command without
                // reading slot[Right].
                resetCommand.Enabled = Session.AvailableSides.IsEmpty ? false : (slot.AvailableSides.Contains(side) && slot[side].Data.CanReset);
            }
        }

        #endregion

        #region Pairing

        /// <summary>
        ///     Gets or sets the pairing command (Use pairing once...)
        /// </summary>
        public ToggleCommand PairingCommand { get; set; }

        /// <summary>
        ///     Gets or sets the start pairing command.
        /// </summary>
        public SimpleCommand StartPairingCommand { get; set; }

        /// <summary>
        ///     Gets or sets the remove pairing command.
        /// </summary>
        public SimpleCommand RemovePairingCommand { get; set; }

        /// <summary>
        /// All three pairing commands go to the same handler, which chooses between removing and
        /// starting pairing from the pairing data, not from which command fired.
        /// </summary>
        private void RegisterPairing()
        {
            Log.DebugDetails("Registering Pairing handlers");
            PairingCommand = Context.ActionManager.GetCommand<ToggleCommand>(Constants.Commands.PAIRING.ToString());
            PairingCommand.RegisterHandler(CommandHandler_Pairing);

            StartPairingCommand = Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.START_PAIRING.ToString());
            StartPairingCommand.RegisterHandler(CommandHandler_Pairing);

            RemovePairingCommand = Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.REMOVE_PAIRING.ToString());
            RemovePairingCommand.RegisterHandler(CommandHandler_Pairing);

        }

        /// <summary>
        /// The null checks let this run even if registration did not finish; clearing the
        /// properties makes UpdatePairing skip them afterwards.
        /// </summary>
        private void UnregisterPairing()
        {
            Log.DebugDetails("Unregistering Pairing handlers");
            if (PairingCommand != null)
            {
                PairingCommand.UnregisterHandler(CommandHandler_Pairing);
            }
            PairingCommand = null;

            if (StartPairingCommand != null)
            {
                StartPairingCommand.UnregisterHandler(CommandHandler_Pairing);
            }
            StartPairingCommand = null;

            if (RemovePairingCommand != null)
            {
                RemovePairingCommand.UnregisterHandler(CommandHandler_Pairing);
            }
            RemovePairingCommand = null;
        }

        /// <summary>
        /// With no pairing, every command is disabled, and start and remove are hidden. Otherwise
        /// the toggle is checked and described as unpair when paired, and as pair when not. Start
        /// shows only when unpaired, and remove only when paired. The toggle, start and remove are
        /// enabled only when CanPair is true. Example: HasPairing true, IsPaired false, CanPair
        /// true gives an enabled, unchecked toggle with the pairing description, start visible and
        /// enabled, and remove hidden.
        /// </summary>
        private void UpdatePairing()
        {
            var pairingData = Session.Fitting.Controls.Pairing.Data;

            if (PairingCommand != null)
            {
                PairingCommand.Enabled = pairingData.HasPairing && pairingData.CanPair;
                PairingCommand.CheckedInitial = pairingData.HasPairing && pairingData.IsPaired;
                // With no pairing, the toggle keeps whatever description it had before.
                if (pairingData.HasPairing)
                {
                    PairingCommand.Description = pairingData.IsPaired ? Tokens.MNU_TTUNPAIRING : Tokens.MNU_TTPAIRING;
                }
            }
            if (StartPairingCommand != null)
            {
                StartPairingCommand.Visible = pairingData.HasPairing && !pairingData.IsPaired;
                StartPairingCommand.Enabled = pairingData.HasPairing && pairingData.CanPair;
            }
            if (RemovePairingCommand != null)
            {
                RemovePairingCommand.Visible = pairingData.HasPairing && pairingData.IsPaired;
                RemovePairingCommand.Enabled = pairingData.HasPairing && pairingData.CanPair;
            }
        }

        private void Pairing_NodeChanged(object sender, EventArgs e)
        {
            UpdatePairing();
        }

        /// <summary>
        /// When paired, removes the pairing, then shows an information message box that is disposed
        /// once Show returns. When not paired but CanPair is true, opens the pairing state
        /// presenter for the session's available sides. Command state is refreshed at the end, even
        /// when the action is null or no pairing exists.
        /// </summary>
        private void CommandHandler_Pairing(BaseAction action)
        {
            if (action != null && action.BaseCommand != null && Session.Fitting.Controls.Pairing.Data.HasPairing)
            {
                if (Session.Fitting.Controls.Pairing.Data.IsPaired)
                {
                    Session.Fitting.Controls.Pairing.Data.RemovePairing();

                    using (
                        var dlg =
                            PresenterProvider.CreateAndInitializePresenter<MessageBoxDialogPresenter>(
                                                                                                      "MessageBoxDialogPresenter",
                                                                                                      Owner,
                                                                                                      "StateView")
                        )
                    {
                        dlg.View.Token = Tokens.DLT_INFORMATION;
                        dlg.lblMessage.Token = Tokens.MSG_PAIRING_REMOVED;
                        dlg.Icon = Gui.Views.V01.Types.MessageBoxIcon.Information;
                        dlg.btnOK.Visible = true;
                        dlg.btnOK.Token = Tokens.BTN_OK;
                        dlg.Show();
                    }
                }
                else if (Session.Fitting.Controls.Pairing.Data.CanPair)
                {
                    // A failure while creating or showing the pairing dialog is logged and
                    // rethrown, so the UpdatePairing call at the end is skipped in that case.
                    try
                    {
                        using (var pairingStatePresenter = PresenterProvider.CreatePresenter<PairingStatePresenter>(
                                                                                                                    "PairingStatePresenter",
                                                                                                                    Context))
                        {
                            // Unlike the message dialog, this presenter is created uninitialized,
                            // so its Sides can be set before Initialize runs.
                            pairingStatePresenter.Sides = Session.AvailableSides;
                            pairingStatePresenter.Initialize();
                            pairingStatePresenter.Show();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Failed to create the pairing dialog.");
                        throw;
                    }
                }
            }

            UpdatePairing();
        }

        #endregion

        #region AcousticsCommand

        /// <summary>
        ///     Gets or sets the Acoustics command.
        /// </summary>
        public SimpleCommand AcousticsCommand { get; set; }

        /// <summary>
        /// The acoustics command is enabled at registration and never changed later in this class.
        /// </summary>
        private void RegisterAcoustics()
        {
            Log.DebugDetails("Registering Acoustics handler");
            AcousticsCommand = Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.ACOUSTICS.ToString());
            AcousticsCommand.RegisterHandler(CommandHandler_Acoustics);
            AcousticsCommand.Enabled = true;
        }

        private void UnregisterAcoustics()
        {
            Log.DebugDetails("Unregistering Acoustics handler");
            if (AcousticsCommand != null)
            {
                AcousticsCommand.UnregisterHandler(CommandHandler_Acoustics);
            }
            AcousticsCommand = null;
        }

        /// <summary>
        /// Opens the acoustics selection page presenter, created already initialized, and disposes
        /// it once Show returns.
        /// </summary>
        private void CommandHandler_Acoustics(SimpleAction action)
        {
            if (action != null && action.Command != null)
            {
                using (
                    var acousticsSelectionPresenter =
                        PresenterProvider.CreateAndInitializePresenter<EasyFitAcousticsSelectionPagePresenter>(
                                                                                                               "EasyFitAcousticsSelectionPagePresenter",
                                                                                                               Context)
                    )
                {
                    acousticsSelectionPresenter.Show();
                }
            }
        }

        #endregion

        #region UndoCommand

        /// <summary>
        ///     Gets or sets the undo command.
        /// </summary>
        public SimpleCommand UndoCommand { get; set; }

        /// <summary>
        ///     Gets or sets the redo command.
        /// </summary>
        public SimpleCommand RedoCommand { get; set; }

        private void RegisterUndo()
        {
            Log.DebugDetails("Registering Undo handler");
            UndoCommand = Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.UNDO.ToString());
            UndoCommand.RegisterHandler(CommandHandler_Undo);
        }

        private void RegisterRedo()
        {
            Log.DebugDetails("Registering Redo handler");
            RedoCommand = Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.REDO.ToString());
            RedoCommand.RegisterHandler(CommandHandler_Redo);
        }

        /// <summary>
        /// Null-guarded like the pairing unregistration; clearing the property makes UpdateUndo
        /// skip the command.
        /// </summary>
        private void UnregisterUndo()
        {
            Log.DebugDetails("Unregistering Undo handler");
            if (UndoCommand != null)
            {
                UndoCommand.UnregisterHandler(CommandHandler_Undo);
            }
            UndoCommand = null;
        }

        private void UnregisterRedo()
        {
            Log.DebugDetails("Unregistering Redo handler");
            if (RedoCommand != null)
            {
                RedoCommand.UnregisterHandler(CommandHandler_Redo);
            }
            RedoCommand = null;
        }

        private void UpdateUndo()
        {
            if (UndoCommand != null)
            {
                // The count check guards the UndoList[0] access below. For example, CanUndo true
                // with an empty undo list gives a disabled command with the plain undo
                // description.
                UndoCommand.Enabled = Session.TransactionManager.Data.CanUndo && Session.TransactionManager.Data.UndoList.Count > 0;
                if (UndoCommand.Enabled)
                {
                    // Entry 0 of the undo list names the executed action whose description is
                    // joined to the undo token with a colon.
                    var lastAction = Context.ActionManager.GetExecutedAction(Session.TransactionManager.Data.UndoList[0].ActionId);
                    UndoCommand.Description = Token.MergeWithColon(Tokens.MNU_TTUNDO, lastAction.Description);
                }
                else
                {
                    UndoCommand.Description = Tokens.MNU_TTUNDO;
                }
            }
        }

        private void UpdateRedo()
        {
            if (RedoCommand != null)
            {
                // Same rule as undo: the count check guards RedoList[0], and entry 0 supplies the
                // action description shown after the redo token.
                RedoCommand.Enabled = Session.TransactionManager.Data.CanRedo && Session.TransactionManager.Data.RedoList.Count > 0;
                if (RedoCommand.Enabled)
                {
                    var lastAction = Context.ActionManager.GetExecutedAction(Session.TransactionManager.Data.RedoList[0].ActionId);
                    RedoCommand.Description = Token.MergeWithColon(Tokens.MNU_TTREDO, lastAction.Description);
                }
                else
                {
                    RedoCommand.Description = Tokens.MNU_TTREDO;
                }
            }
        }

        /// <summary>
        /// Any change in the transaction manager refreshes both undo and redo, since either list
        /// may have changed.
        /// </summary>
        private void TransactionManager_NodeChanged(object sender, EventArgs e)
        {
            UpdateUndo();
            UpdateRedo();
        }

        /// <summary>
        ///     Handles the Undo command
        /// </summary>
        /// <param name="action"> The action. </param>
        private void CommandHandler_Undo(SimpleAction action)
        {
            // The action argument is not used; each invocation undoes exactly one step.
            Session.TransactionManager.Data.Undo(1);
        }

        /// <summary>
        ///     Handles the Redo command
        /// </summary>
        /// <param name="action"> The action. </param>
        private void CommandHandler_Redo(SimpleAction action)
        {
            // The action argument is not used; each invocation redoes exactly one step.
            Session.TransactionManager.Data.Redo(1);
        }

        #endregion
    }
}
