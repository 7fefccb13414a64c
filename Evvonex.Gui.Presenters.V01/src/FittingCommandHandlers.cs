/*
 * Connects the fitting screen's commands to the session's fitting data and to the runtime display
 * preferences, in both directions. DoInitialize fetches each command from the action manager,
 * registers a handler on it, pushes the current state into it, and subscribes to session and
 * preference change events so the command's enabled state, choices or checked state follow later
 * changes. DoInitializeAfterView fills the commands that need the view to exist. Handlers turn a
 * user action into a change on the active slot's data or on a preference, setting the action's
 * undo description first. DoDisposeManagedResources removes the event subscriptions and handlers,
 * so it must run against the same session and context that DoInitialize used.
 */
namespace Evvonex.Gui.Presenters.V01
{
    using Evvonex.Common;
    using Evvonex.Gui;
    using Evvonex.Gui.BLFacade.V01;
    using Evvonex.Gui.Common;
    using Evvonex.Gui.Presenters;
    using Evvonex.Gui.BLFacade;
    using Evvonex.Gui.BLFacade.V01.Data;
    using Localization;
    using Vcl.Common;
    using Views.V01;
    using System;
    using System.Collections.Generic;

    public partial class FittingCommandHandlers : PrefittingCommandHandlers
    {
        private SelectOneCommand _fittingCalculationModelCommand;
        private SelectOneCommand _responseTypeCommand;
        private SimpleCommand _minimizeFeedbackRightCommand;
        private SimpleCommand _minimizeFeedbackLeftCommand;
        private SimpleCommand _externalRemModeCommand;
        private SimpleCommand _copyLRCommand;

        /// <summary>
        /// Holds the reset command for each side. RegisterReset fills it for Left and Right, and
        /// UnregisterReset indexes both sides, so both entries must exist before disposal.
        /// </summary>
        private readonly IDictionary<Side, PickCommand> _resetCommands = new Dictionary2<Side, PickCommand>();

        #region Construction

        public FittingCommandHandlers(Evvonex.Gui.Presenters.Presenter owner)
            : base(owner)
        { 
        }

        protected override void DoInitialize()
        {
            // The base initialization runs first so that Context, Session and RuntimePreferences
            // are ready before any command is fetched or bound.
            base.DoInitialize();

            RegisterReset();
            RegisterMinimizeFeedback();
            RegisterFittingCalculationModel();
            RegisterResponseType();
            RegisterShowTargetCurves();
            RegisterShowSPLogram();
            RegisterFittingMode();
            RegisterCopyLR();

            Context.RegisterSimpleCommand(Evvonex.Gui.Common.Constants.Commands.SHOW_LEARNING_GUI, CommandHandler_LearningDialog);
            // The REM quick GUI command goes through Precondition_CommitCurrentState, which runs
            // before CommandHandler_ExternalRemMode starts its chain of commands.
            Context.RegisterSimpleCommand(Evvonex.Gui.Common.Constants.Commands.OPEN_REMMODE_QUICKGUI, CommandHandler_ExternalRemMode, Precondition_CommitCurrentState);

            // This check runs after all registrations. When no instrument side is available, the
            // handlers are already registered when the exception is thrown, and the two node
            // subscriptions below are never made.
            if (Session.AvailableSides.IsEmpty)
            {
                // Log.Error returns the logged message, so the exception carries the same text as
                // the log entry.
                string msg = Log.Error("FittingCommandHandlers.DoInitialize() called without any instruments!");
                throw new ApplicationException(msg);
            }

            // Slot changes refresh the mute, feedback and REM command states. Selection changes
            // refresh the visibility of the copy command.
            Session.Fitting.Slots.NodeChanged += Slots_NodeChanged;
            Session.Selection.NodeChanged += Selection_NodeChanged;
        }

        protected override void DoInitializeAfterView()
        {
            base.DoInitializeAfterView();

            // The copy visibility and the calculation model list are first filled here, not during
            // registration. RegisterFittingCalculationModel only binds the handler and the RemFit
            // event.
            UpdateCopyLR();
            UpdateFittingCalculationModel();
        }

        protected override void DoDisposeManagedResources()
        {
            // The subscriptions made at the end of DoInitialize are removed first, so no session
            // event reaches a handler whose command is already unregistered.
            Session.Selection.NodeChanged -= Selection_NodeChanged;
            Session.Fitting.Slots.NodeChanged -= Slots_NodeChanged;

            Context.UnregisterSimpleCommand(Evvonex.Gui.Common.Constants.Commands.OPEN_REMMODE_QUICKGUI, CommandHandler_ExternalRemMode);
            Context.UnregisterSimpleCommand(Evvonex.Gui.Common.Constants.Commands.SHOW_LEARNING_GUI, CommandHandler_LearningDialog);

            UnregisterShowTargetCurves();
            UnregisterShowSPLogram();
            UnregisterResponseType();
            UnregisterFittingCalculationModel();
            UnregisterMinimizeFeedback();
            UnregisterReset();
            UnregisterFittingMode();
            UnregisterCopyLR();

            base.DoDisposeManagedResources();
        }

        #endregion

        #region Reset

        private void RegisterReset()
        {
            Log.DebugDetails("Registering reset handler");

            // Each tuple pairs a side with its reset command id and the side token used in that
            // command's undo description.
            var allCommands = new Tuple<Side, Evvonex.Gui.Common.Constants.Commands, Token>[]
                {
                     Tuple.Create(Side.Left, Evvonex.Gui.Common.Constants.Commands.RESET_CHANGE_LEFT, Evvonex.Gui.Common.Tokens.UNDO_LEFT),
                     Tuple.Create(Side.Right, Evvonex.Gui.Common.Constants.Commands.RESET_CHANGE_RIGHT, Evvonex.Gui.Common.Tokens.UNDO_RIGHT)
                 };

            foreach (var command in allCommands)
            {
                // The fetched command is stored per side, so UpdateReset and UnregisterReset can
                // reach it without another lookup.
                _resetCommands[command.Item1] = Context.ActionManager.GetCommand<PickCommand>(command.Item2.ToString());
                // Both sides share HandleReset, which works out the side from the command id. The
                // default description formats the reset token and the side token, separated by a
                // space.
                _resetCommands[command.Item1].RegisterHandler(HandleReset, Precondition_CommitCurrentState,
                    new Token("{0} {1}", Evvonex.Gui.Common.Tokens.UNDO_RESET_PROGRAM, command.Item3));

                // Sets the enabled state and the choice list immediately, so the command is
                // correct before the first ResetChanged event arrives.
                UpdateReset(command.Item1);
                // The side is copied into a local, so each lambda refreshes only its own side's
                // command.
                Side s = command.Item1;
                // The subscription is made on the slot that is active at registration time, so its
                // ResetChanged events drive the refresh for that side.
                Session.Fitting.Slots.Active[command.Item1].ResetChanged +=
                    ((sender, e) => UpdateReset(s));
            }
        }

        private void UnregisterReset()
        {
            Log.DebugDetails("Unregistering reset handler");

            foreach (var s in Sides.Both)
            {
                _resetCommands[s].UnregisterHandler(HandleReset);
            }
        }

        private void HandleReset(PickAction action)
        {
            if (action != null && action.Command != null)
            {
                Side side = Side.Undefined;
                // The side comes from the id of the invoked command. Any other id leaves the side
                // Undefined, and the reset is skipped.
                if (action.Command.CommandId == Evvonex.Gui.Common.Constants.Commands.RESET_CHANGE_RIGHT.ToString())
                {
                    side = Side.Right;
                }
                else if (action.Command.CommandId == Evvonex.Gui.Common.Constants.Commands.RESET_CHANGE_LEFT.ToString())
                {
                    side = Side.Left;
                }

                var slot = Session.Fitting.Slots.Active;
                if ((side != Side.Undefined) && (slot[side].Data.CanReset))
                {
                    // The undo description is set before the data change, so the recorded action
                    // names the reset and the side it affected.
                    action.Description = UpdateHelper.GetUndoActionToken(Evvonex.Gui.Common.Tokens.UNDO_RESET_PROGRAM, Session, side, false);
                    // ChoiceId selects one of the reset targets that UpdateReset loaded from
                    // ResetTargetChoices, whose keys became the choice ids.
                    slot[side].Data.Reset(action.ChoiceId);
                }
            }
        }

        private void UpdateReset(Sides sides)
        {
            var slot = Session.Fitting.Slots.Active;
            foreach (var side in sides)
            {
                // The command is enabled only when the session has an instrument, the active slot
                // has this side, and the side's data reports it can reset.
                _resetCommands[side].Enabled = !Session.AvailableSides.IsEmpty && slot.AvailableSides.Contains(side) && slot[side].Data.CanReset;

                var choices = _resetCommands[side].Choices;
                // The choice list is rebuilt from scratch. When the slot lacks the side, the list
                // stays empty.
                choices.Clear();
                if (slot.AvailableSides.Contains(side))
                {
                    foreach (var res in slot[side].Data.ResetTargetChoices)
                    {
                        choices.Add(new PickCommand.Choice {Id = res.Key, Caption = res.Value});
                    }
                }
                // The list is assigned back to the Choices property, so the command receives the
                // rebuilt list through its setter, not only through the mutated collection.
                _resetCommands[side].Choices = choices;
            }
        }

        #endregion Reset

        #region Fitting Calculation Model

        private SelectOneCommand FittingCalculationModelCommand
        {
            get
            {
                // The command is looked up once and cached, so every later access returns the same
                // instance.
                return _fittingCalculationModelCommand ??
                       (_fittingCalculationModelCommand =
                        Context.ActionManager.GetCommand<SelectOneCommand>(Evvonex.Gui.Common.Constants.Commands.FITTING_CALCULATION_MODEL.ToString()));
            }
        }

        private void RegisterFittingCalculationModel()
        {
            Log.DebugDetails("Registering fitting calculation model handler");

            FittingCalculationModelCommand.RegisterHandler(CommandHandler_FittingCalculationModel_IndexChanged);
            // Any RemFit node change rebuilds the model list, so the enabled flags and the
            // selection follow the data.
            Session.RemFit.NodeChanged += RemFit_NodeChanged;
        }

        private void RemFit_NodeChanged(object sender, EventArgs e)
        {
            UpdateFittingCalculationModel();
        }

        private void UnregisterFittingCalculationModel()
        {
            Log.DebugDetails("Unregistering fitting calculation model handler");

            Session.RemFit.NodeChanged -= RemFit_NodeChanged;
            FittingCalculationModelCommand.UnregisterHandler(CommandHandler_FittingCalculationModel_IndexChanged);
        }

        private void UpdateFittingCalculationModel()
        {
            IRemFitData data = Session.RemFit.Data;
            var list = data.CalculationModelList;
            var allItems = new List<SelectOneCommand.Item>();
            for (int i = 0; i < list.Count; i++)
            {
                // The item at position i is enabled only if the data allows index i. For example,
                // with three models where only index 1 is allowed, items 0 and 2 stay visible but
                // disabled.
                allItems.Add(new SelectOneCommand.Item { Token = list[i], Enabled = data.CanSetCalculationModelIndex(i) });
            }

            FittingCalculationModelCommand.Items = allItems;
            // The selection is set after the items, so the data's current index refers to the new
            // list.
            FittingCalculationModelCommand.SelectedIndexInitial = data.GetCalculationModelIndex();
        }

        #endregion Fitting Calculation Model

        #region Response Type

        private SelectOneCommand ResponseTypeCommand
        {
            get
            {
                return _responseTypeCommand ??
                       (_responseTypeCommand = Context.ActionManager.GetCommand<SelectOneCommand>(Evvonex.Gui.Common.Constants.Commands.RESPONSE_TYPE.ToString()));
            }
        }

        private void RegisterResponseType()
        {
            Log.DebugDetails("Registering response type handler");

            ResponseTypeCommand.RegisterHandler(CommandHandler_ResponseType_IndexChanged);

            // Preference changes made elsewhere are mirrored back into the command. The immediate
            // update then syncs its starting selection.
            RuntimePreferences.GraphResponseTypeChanged += RuntimePreferences_GraphResponseTypeChanged;
            UpdateResponseType();
        }

        private void RuntimePreferences_GraphResponseTypeChanged(object sender, EventArgs e)
        {
            UpdateResponseType();
        }

        private void UnregisterResponseType()
        {
            Log.DebugDetails("Unregistering response type handler");

            ResponseTypeCommand.UnregisterHandler(CommandHandler_ResponseType_IndexChanged);
            RuntimePreferences.GraphResponseTypeChanged -= RuntimePreferences_GraphResponseTypeChanged;
        }

        private void CommandHandler_ResponseType_IndexChanged(SelectOneAction action)
        {
            // The selected index maps to a response type in list order: 0 is dB HL, 1 is dB SPL, 2
            // is dB SPL90, 3 is dB SL, and 4 is sensation level. Any other index keeps the dB HL
            // default.
            ResponseType responseType = ResponseType.AudiogramDbHl;
            switch (action.Command.SelectedIndex)
            {
                case 0:
                    responseType = ResponseType.AudiogramDbHl;
                    break;
                case 1:
                    responseType = ResponseType.AudiogramDbSpl;
                    break;
                case 2:
                    responseType = ResponseType.AudiogramDbSpl90;
                    break;
                case 3:
                    responseType = ResponseType.AudiogramDbSl;
                    break;
                case 4:
                    responseType = ResponseType.AudiogramSensationLevel;
                    break;
            }

            // Writing the preference can reach UpdateResponseType through
            // GraphResponseTypeChanged. That update then finds the index already matching and
            // leaves the command alone.
            RuntimePreferences.GraphResponseType = responseType;
        }

        private void UpdateResponseType()
        {
            ResponseType graphResponseType = RuntimePreferences.GraphResponseType;
            // This is the inverse of the handler's mapping. A response type outside the five cases
            // falls back to index 0.
            int selectedItem = 0;
            switch (graphResponseType)
            {
                case ResponseType.AudiogramDbHl:
                    selectedItem = 0;
                    break;
                case ResponseType.AudiogramDbSpl:
                    selectedItem = 1;
                    break;
                case ResponseType.AudiogramDbSpl90:
                    selectedItem = 2;
                    break;
                case ResponseType.AudiogramDbSl:
                    selectedItem = 3;
                    break;
                case ResponseType.AudiogramSensationLevel:
                    selectedItem = 4;
                    break;
            }

            // The command is written only when its index differs. For example, if the preference
            // is dB SPL90 and index 2 is already selected, nothing happens.
            if (ResponseTypeCommand.SelectedIndex != selectedItem)
            {
                ResponseTypeCommand.SelectedIndexInitial = selectedItem;
            }
        }

        #endregion Response Type

        #region ShowTargetCurves

        private void RegisterShowTargetCurves()
        {
            Log.DebugDetails("Registering ShowTargetCurves handler");
            
            var command = Context.ActionManager.GetCommand<ToggleCommand>(Evvonex.Gui.Common.Constants.Commands.SHOW_TARGET_CURVE.ToString());
            command.RegisterHandler(CommandHandler_ShowTargetCurves);
            // The toggle starts checked exactly when the preference says target curves are
            // displayed.
            command.CheckedInitial = RuntimePreferences.DisplayTargetCurves;

            RuntimePreferences.DisplayTargetCurvesChanged += RuntimePreferences_DisplayTargetCurvesChanged;
        }

        private void RuntimePreferences_DisplayTargetCurvesChanged(object sender, EventArgs e)
        {
            // The command is fetched again on each change, not cached, and its checked state is
            // copied from the preference.
            var command = Context.ActionManager.GetCommand<ToggleCommand>(Evvonex.Gui.Common.Constants.Commands.SHOW_TARGET_CURVE.ToString());
            command.CheckedInitial = RuntimePreferences.DisplayTargetCurves;
        }

        private void UnregisterShowTargetCurves()
        {
            Log.DebugDetails("Unregistering ShowTargetCurves handler");

            var command = Context.ActionManager.GetCommand<ToggleCommand>(Evvonex.Gui.Common.Constants.Commands.SHOW_TARGET_CURVE.ToString());
            command.UnregisterHandler(CommandHandler_ShowTargetCurves);

            RuntimePreferences.DisplayTargetCurvesChanged -= RuntimePreferences_DisplayTargetCurvesChanged;
        }

        private void CommandHandler_ShowTargetCurves(ToggleAction action)
        {
            if (action != null && action.Command != null)
            {
                // The toggle's checked state after the click becomes the new preference value.
                RuntimePreferences.DisplayTargetCurves = action.Command.Checked;
            }
        }

        #endregion ShowTargetCurves

        #region ShowSPLogram

        private void RegisterShowSPLogram()
        {
            Log.DebugDetails("Registering ShowSPLogram handler");

            var command = Context.ActionManager.GetCommand<ToggleCommand>(Evvonex.Gui.Common.Constants.Commands.SHOW_SP_LOGRAM.ToString());
            command.RegisterHandler(CommandHandler_ShowSPLogram);
            command.CheckedInitial = RuntimePreferences.DisplaySPLogram;

            RuntimePreferences.DisplaySPLogramChanged += RuntimePreferences_DisplaySPLogramChanged;
        }

        private void RuntimePreferences_DisplaySPLogramChanged(object sender, EventArgs e)
        {
            var command = Context.ActionManager.GetCommand<ToggleCommand>(Evvonex.Gui.Common.Constants.Commands.SHOW_SP_LOGRAM.ToString());
            command.CheckedInitial = RuntimePreferences.DisplaySPLogram;
        }

        private void UnregisterShowSPLogram()
        {
            Log.DebugDetails("Unregistering ShowSPLogram handler");

            ToggleCommand command = Context.ActionManager.GetCommand<ToggleCommand>(Evvonex.Gui.Common.Constants.Commands.SHOW_SP_LOGRAM.ToString());
            // The handler and the preference event are removed only when the command is found.
            if (command != null)
            {
                command.UnregisterHandler(CommandHandler_ShowSPLogram);
                RuntimePreferences.DisplaySPLogramChanged -= RuntimePreferences_DisplaySPLogramChanged;
            }
        }

        private void CommandHandler_ShowSPLogram(ToggleAction action)
        {
            if (action != null && action.Command != null)
            {
                RuntimePreferences.DisplaySPLogram = action.Command.Checked;
            }
        }
        #endregion ShowSPLogram

        #region LearningDialog

        private void CommandHandler_LearningDialog(SimpleAction action)
        {
            // A new dialog presenter is created for each invocation and disposed when Show
            // returns.
            using (var presenter = Evvonex.Gui.Presenters.PresenterProvider.CreatePresenter<LearningDialogPresenter>("LearningDialogPresenter", Context))
            {
                ((ITranslateable)presenter.View).Token = Tokens.NAV_SUB_LEARNING;
                // The owner view is assigned before Initialize, so the dialog is parented to this
                // presenter's view.
                presenter.ViewOwner = this.Owner.View;
                presenter.Initialize();

                presenter.Show();
            }
        }

        #endregion

        #region Minimize Feedback

        private SimpleCommand MinimizeFeedbackRightCommand
        {
            get
            {
                return _minimizeFeedbackRightCommand ??
                       (_minimizeFeedbackRightCommand =
                        Context.ActionManager.GetCommand<SimpleCommand>(Evvonex.Gui.Common.Constants.Commands.MNU_MINIMIZE_FEEDBACK_RIGHT.ToString()));
            }
        }

        private SimpleCommand MinimizeFeedbackLeftCommand
        {
            get
            {
                return _minimizeFeedbackLeftCommand ??
                       (_minimizeFeedbackLeftCommand =
                        Context.ActionManager.GetCommand<SimpleCommand>(Evvonex.Gui.Common.Constants.Commands.MNU_MINIMIZE_FEEDBACK_LEFT.ToString()));
            }
        }

        private void RegisterMinimizeFeedback()
        {
            Log.DebugDetails("Registering MinimizeFeedback handler");

            // Both sides share HandleMinimizeFeedback, which works out the side from the command
            // id. Each side gets its own tooltip token, and Precondition_CommitCurrentState runs
            // first.
            MinimizeFeedbackRightCommand.RegisterHandler(HandleMinimizeFeedback, Precondition_CommitCurrentState, Evvonex.Gui.Common.Tokens.TT_MINIMIZE_FEEDBACK_RIGHT);
            MinimizeFeedbackLeftCommand.RegisterHandler(HandleMinimizeFeedback, Precondition_CommitCurrentState, Evvonex.Gui.Common.Tokens.TT_MINIMIZE_FEEDBACK_LEFT);

            // The enabled states are computed before the commands are flagged as initialized.
            UpdateMinimizeFeedback();
            
            MinimizeFeedbackRightCommand.IsInitialized = true;
            MinimizeFeedbackLeftCommand.IsInitialized = true;
        }

        private void UnregisterMinimizeFeedback()
        {
            Log.DebugDetails("Unregistering MinimizeFeedback handler");

            MinimizeFeedbackRightCommand.UnregisterHandler(HandleMinimizeFeedback);
            MinimizeFeedbackLeftCommand.UnregisterHandler(HandleMinimizeFeedback);
        }

        private void HandleMinimizeFeedback(SimpleAction action)
        {
            if (action != null && action.Command != null)
            {
                Side side = Side.Undefined;
                // An id matching neither side leaves the side Undefined, and that value is passed
                // on to CanMinimizeFeedback.
                if (action.Command.CommandId == Evvonex.Gui.Common.Constants.Commands.MNU_MINIMIZE_FEEDBACK_RIGHT.ToString())
                {
                    side = Side.Right;
                }
                else if (action.Command.CommandId == Evvonex.Gui.Common.Constants.Commands.MNU_MINIMIZE_FEEDBACK_LEFT.ToString())
                {
                    side = Side.Left;
                }

                // The feedback data is changed only when it reports the operation is possible. The
                // undo description is set just before the change.
                if (Session.Fitting.Slots.Active.Feedback.Data.CanMinimizeFeedback(side))
                {
                    action.Description = UpdateHelper.GetUndoActionToken(Tokens.UNDO_MINIMIZE_FEEDBACK, Session, side, false);
                    Session.Fitting.Slots.Active.Feedback.Data.MinimizeFeedback(side);
                }
            }
        }

        private void UpdateMinimizeFeedback()
        {
            // A side's command is enabled only when the session has that side, the active slot has
            // it, and the slot's feedback data allows minimizing it.
            MinimizeFeedbackRightCommand.Enabled = Session.AvailableSides.Contains(Side.Right) &&  Session.Fitting.Slots.Active.AvailableSides.Contains(Side.Right) &&  Session.Fitting.Slots.Active.Feedback.Data.CanMinimizeFeedback(Side.Right);
            MinimizeFeedbackLeftCommand.Enabled = Session.AvailableSides.Contains(Side.Left) && Session.Fitting.Slots.Active.AvailableSides.Contains(Side.Left) && Session.Fitting.Slots.Active.Feedback.Data.CanMinimizeFeedback(Side.Left);
        }

        #endregion

        #region FittingMode

        private void RegisterFittingMode()
        {
            Log.DebugDetails("Registering FittingMode handler");

            var command = Context.ActionManager.GetCommand<ToggleCommand>(Evvonex.Gui.Common.Constants.Commands.MNU_PREFITTING_FITTING.ToString());
            command.RegisterHandler(CommandHandler_FittingMode);
            // The prefitting/fitting toggle is checked only in FittingMode.
            command.CheckedInitial = (RuntimePreferences.UIMode == UIMode.FittingMode);

            // The second toggle is checked only in EasyFit. Both toggles write the same UIMode
            // preference, so a change from one sets a different mode.
            var toggleMode = Context.ActionManager.GetCommand<ToggleCommand>(Evvonex.Gui.Common.Constants.Commands.ToggleMode.ToString());
            toggleMode.RegisterHandler(CommandHandler_ToggleMode);
            toggleMode.CheckedInitial = (RuntimePreferences.UIMode == UIMode.EasyFit);
        }

        private void UnregisterFittingMode()
        {
            Log.DebugDetails("Unregistering FittingMode handler");

            Context.ActionManager.GetCommand<ToggleCommand>(Evvonex.Gui.Common.Constants.Commands.MNU_PREFITTING_FITTING.ToString()).UnregisterHandler(CommandHandler_FittingMode);
            Context.ActionManager.GetCommand<ToggleCommand>(Evvonex.Gui.Common.Constants.Commands.ToggleMode.ToString()).UnregisterHandler(CommandHandler_ToggleMode);
        }

        private void CommandHandler_FittingMode(ToggleAction action)
        {
            if (action != null && action.Command != null)
            {
                // Unchecking selects PrefittingMode. The state machine is reloaded after the
                // preference is written, so it is built for the new mode.
                UIMode mode = action.Command.Checked ? UIMode.FittingMode : UIMode.PrefittingMode;
                RuntimePreferences.UIMode = mode;

                LoadNewStateMachine();
            }
        }

        /// <summary>
        /// Checked means easy-fit mode, unchecked standard; the state machine is reloaded after
        /// the preference is stored so it sees the new mode.
        /// </summary>
        private void CommandHandler_ToggleMode(ToggleAction action)
        {
            if (action != null && action.Command != null)
            {
                RuntimePreferences.UIMode = action.Command.Checked ? UIMode.EasyFit : UIMode.Standard;

                LoadNewStateMachine();
            }
        }

        #endregion

        #region REM Mode

        private SimpleCommand ExternalRemModeCommand
        {
            get
            {
                return _externalRemModeCommand ??
                       (_externalRemModeCommand =
                        Context.ActionManager.GetCommand<SimpleCommand>(Evvonex.Gui.Common.Constants.Commands.OPEN_REMMODE_QUICKGUI.ToString()));
            }
        }

        private void CommandHandler_ExternalRemMode(SimpleAction action)
        {
            using (Log.GetIndenter("CommandHandler_ExternalRemMode"))
            {
                // The commands run in a fixed order: the profile run, showing the in-situ
                // measurement panel, adopting the in-situ quick GUI, then showing the panel again.
                // Both panel calls pass true.
                Context.ActionManager.GetCommand<SimpleCommand>(Evvonex.Gui.Common.Constants.Commands.PROFLE_RUN.ToString()).Execute();
                Context.ActionManager.GetCommand<ToggleCommand>(Evvonex.Gui.Common.Constants.Commands.SHOW_INSITU_MEASUREMENT_PANEL.ToString()).ExecuteSafely(true);
                Context.ActionManager.GetCommand<SimpleCommand>(Evvonex.Gui.Common.Constants.Commands.ADOPT_IN_SITU_QUICK_GUI.ToString()).Execute();
                Context.ActionManager.GetCommand<ToggleCommand>(Evvonex.Gui.Common.Constants.Commands.SHOW_INSITU_MEASUREMENT_PANEL.ToString()).ExecuteSafely(true);
            }
        }
        #endregion

        #region CopyLR

        private SimpleCommand CopyLRCommand
        {
            get
            {
                if (_copyLRCommand == null)
                {
                    // The command is fetched by the COPY_RIGHT_TO_LEFT id and marked undoable the
                    // first time it is accessed.
                    _copyLRCommand = Context.ActionManager.GetCommand<SimpleCommand>(Evvonex.Gui.Common.Constants.Commands.COPY_RIGHT_TO_LEFT.ToString());
                    _copyLRCommand.Undoable = true;
                }
                return _copyLRCommand;
            }
        }

        private void RegisterCopyLR()
        {
            Log.DebugDetails("Register CopyLR handler");

            CopyLRCommand.RegisterHandler(CommandHandler_CopyLR);
        }

        private void UnregisterCopyLR()
        {
            Log.DebugDetails("Unregister CopyLR handler");

            CopyLRCommand.UnregisterHandler(CommandHandler_CopyLR);
        }

        private void CommandHandler_CopyLR(SimpleAction action)
        {
            try
            {
                // The wizard presenter is created and initialized with this presenter's owner,
                // shown, and disposed after its result is read.
                using (var presenter = PresenterProvider.CreateAndInitializePresenter<CopyLRWizardPresenter>("CopyLRWizardPresenter", Owner))
                {
                    presenter.Show();

                    // An Undefined SideAffected means the wizard finished without copying, so the
                    // action is cancelled. Otherwise, the undo description names the transfer and
                    // the affected side.
                    if (presenter.SideAffected == Side.Undefined)
                    {
                        action.Cancel();
                    }
                    else
                    {
                        action.Description = UpdateHelper.GetUndoActionToken(Evvonex.Gui.Common.Tokens.DLT_TRANSFER_SETTINGS, presenter.SideAffected);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, then rethrown with throw, which keeps its original
                // stack trace for the caller.
                Log.Error(ex, "Exception in CopyLR dialog!");
                throw;
            }
        }

        private void UpdateCopyLR()
        {
            if (CopyLRCommand != null)
            {
                // The copy command is visible only when the session has both sides.
                CopyLRCommand.Visible = Session.AvailableSides.HasBoth;
            }
        }

        #endregion CopyLR



        #region Events
        /// <summary>
        /// Recomputes mute, feedback and REM availability whenever the slot node changes. The REM
        /// command is enabled only while the active slot is below SlotId.Program6.
        /// </summary>
        private void Slots_NodeChanged(object sender, EventArgs e)
        {
            // Mute and feedback availability are recomputed for the new slot state together with
            // the REM command.
            UpdateMute();
            UpdateMinimizeFeedback();
            ExternalRemModeCommand.Enabled = (Session.Fitting.Slots.Data.ActiveSlot < SlotId.Program6);
        }


        private void Selection_NodeChanged(object sender, EventArgs e)
        {
            // A change in the selection node can change which sides are present, so the copy
            // command's visibility is recomputed.
            UpdateCopyLR();
        }
        #endregion
    }
}
