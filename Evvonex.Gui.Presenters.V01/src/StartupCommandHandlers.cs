/*
 * Registers the startup, device-detection, fitting, save, restore, quit and undo/redo commands
 * with the presenter context, and keeps their visibility and enabled state in step with the
 * session. DoInitialize registers the commands first and then calls some handlers directly to set
 * their initial state, because those handlers look commands up by id. After that it subscribes to
 * session and action-manager events, and DoDisposeManagedResources removes the registrations and
 * subscriptions again. Combined commands such as save-and-quit and restore-and-quit run other
 * registered commands by id and cancel their own action when the inner command returns false. Each
 * undoable action opens a transaction in the session's transaction manager, and every change there
 * rebuilds the Undo and Redo stack lists.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.WinForms;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Reports.V01;
using Evvonex.Gui.Presenters.V01;
using Evvonex.Gui.Views;
using Evvonex.Gui.Views.V01;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
  public partial class StartupCommandHandlers : CommandHandlers
  {
    //-----------------------------------------------------------------------
    ///  <summary>
    ///  Constructor.
    ///  </summary>
    ///
    ///  <param name="owner">
    ///  The Presenter that owns this list of command handlers.
    ///  </param>
    //-----------------------------------------------------------------------
    public StartupCommandHandlers (Presenter owner) : base (owner)
    {
    }

    //-----------------------------------------------------------------------
    ///  <summary>
    ///  Called by base class when it is ready to have us register our
    ///  commands in InitializeHandlers ().
    ///  </summary>
    //-----------------------------------------------------------------------
    protected override void DoInitialize()
    {
      // The base initialization runs before any registration here. Later steps in this method
      // fetch commands by id, so each of those commands must be registered before it is looked up.
      base.DoInitialize();

      // register startup commands...
      Context.RegisterSimpleCommand (Constants.Commands.Selection, CommandHandler_Selection,
                                     Precondition_CommitCurrentState);

      // Every detection command shares the commit precondition. The channel-specific handlers all
      // forward to the two-argument CommandHandler_Detection overload with a fixed
      // ProgrammingChannel.
      Context.RegisterSimpleCommand (Constants.Commands.Detection, CommandHandler_Detection,
                                     Precondition_CommitCurrentState);

      Context.RegisterSimpleCommand (Constants.Commands.GroupDetection,
                                     CommandHandler_GroupDetection, Precondition_CommitCurrentState);

      Context.RegisterSimpleCommand (Constants.Commands.DetectionHiPro, CommandHandler_DetectionHiPro,
                                     Precondition_CommitCurrentState);

      Context.RegisterSimpleCommand (Constants.Commands.DetectionNoahLink,
                                     CommandHandler_DetectionNoahLink, Precondition_CommitCurrentState);

      Context.RegisterSimpleCommand (Constants.Commands.DetectionNoahLinkOrNearComWired,
                                     CommandHandler_DetectionNoahLinkOrNearComWired,
                                     Precondition_CommitCurrentState);

      Context.RegisterSimpleCommand (Constants.Commands.DetectionNearComWireless,
                                     CommandHandler_DetectionNearComWireless,
                                     Precondition_CommitCurrentState);

      Context.RegisterSimpleCommand (Constants.Commands.DetectionExpressLink,
                                     CommandHandler_DetectionExpressLink,
                                     Precondition_CommitCurrentState);

      Context.RegisterSimpleCommand (Constants.Commands.DetectionConnectLink,
                                     CommandHandler_DetectionConnectLink,
                                     Precondition_CommitCurrentState);

      // Among the simple commands, only this registration passes a fourth argument, the
      // reinitialize-fitting undo token.
      Context.RegisterSimpleCommand (Constants.Commands.StartOrReinitializeFitting,
                                     CommandHandler_StartOrReinitializeFitting,
                                     Precondition_CommitCurrentState,
                                     Evvonex.Gui.Common.Tokens.UNDO_REINITIALIZE_FITTING);

      Context.RegisterSimpleCommand (Constants.Commands.AutoFit,
                                     CommandHandler_AutoFit,
                                     Precondition_CommitCurrentState);

      // Called directly, right after AutoFit is registered, so AutoFit's Visible and Enabled match
      // the current RemFit state before any RemFit event fires. The handler ignores its sender and
      // args, so null and EventArgs.Empty are enough.
      RemFit_NodeChanged (null, EventArgs.Empty);

      Context.RegisterSingletonCommand (Constants.Commands.RestoreHI,
                                        CommandHandler_RestoreHI);
      Context.RegisterSingletonCommand (Constants.Commands.RestoreHIAndQuit,
                                        CommandHandler_RestoreHIAndQuit);
      Context.RegisterSingletonCommand (Constants.Commands.SaveAndQuitWithDialog,
                                        CommandHandler_SaveAndQuitWithDialog,
                                        Precondition_CommitCurrentState);
      Context.RegisterSingletonCommand (Constants.Commands.SaveWithDialog,
                                        CommandHandler_SaveWithDialog,
                                        Precondition_CommitCurrentState);
      // Save is wired to CommandHandler_SaveAndQuit, which runs SaveOnly and then Quit. SaveOnly
      // is the command wired to CommandHandler_Save.
      Context.RegisterSingletonComplexCommand (Constants.Commands.Save,
                                               CommandHandler_SaveAndQuit);
      // Save is offered only while the session can start its save flow, as the save dialogs do.
      Session.NodeChanged += Session_NodeChanged;
      // This direct call sets Save's Enabled flag from CanStartSaveFlow at startup; after that,
      // Session.NodeChanged keeps it current.
      Session_NodeChanged (null, EventArgs.Empty);

      Context.RegisterSingletonComplexCommand (Constants.Commands.SaveOnly,
                                               CommandHandler_Save);

      // The ToggleStateMachine handler only switches the active undo group; see
      // OnStateMachine_StateChanged.
      Context.RegisterComplexCommand (Constants.Commands.ToggleStateMachine, OnStateMachine_StateChanged);

      Context.RegisterSingletonCommand (Constants.Commands.QuitWithConfirmation,
                                        CommandHandler_QuitWithConfirmation,
                                        Precondition_CommitCurrentState);

      // The stacked entries of Undo and Redo are filled by UpdateStackCommand whenever the
      // transaction manager's node changes.
      Context.RegisterStackCommand (Constants.Commands.Undo, CommandHandler_Undo);
      Context.RegisterStackCommand (Constants.Commands.Redo, CommandHandler_Redo);

      // Monitor undoable actions:
      Context.ActionManager.UndoableActionStarted += OnUndoableActionStarted;
      Context.ActionManager.UndoableActionCompleted += OnUndoableActionCompleted;
      // ToggleMode is not registered in this class; only its description is set here, to the
      // standard-mode menu token.
      Context.ActionManager.GetCommand<ToggleCommand> (Constants.Commands.ToggleMode.ToString ()).Description =
        Evvonex.Gui.Common.Tokens.MNU_TTFITTING_MODE_STANDARD;

      // Unlike Save and AutoFit, the undo and redo lists get no direct initial call here. They are
      // first filled on the transaction manager's first NodeChanged.
      Session.TransactionManager.NodeChanged += TransactionManager_NodeChanged;

      // Each session state change reloads the state machine, which is chosen by UI mode and
      // session state.
      Session.SessionStateChanged += Session_StateChanged;

      // In case we have a Configure Hearing Instruments command in the list:
      Context.ActionManager.ActionsReset += Connection_ProgrammingChannelConfigurationChanged;
      // Both an action reset and a channel configuration change go to the same handler, which
      // recomputes detection command visibility.
      Session.Connection.ProgrammingChannelConfigurationChanged += Connection_ProgrammingChannelConfigurationChanged;

      // Monitor RemFit node and update the RemFit command...
      Context.ActionManager.ActionsReset += RemFit_NodeChanged;
      // Both an action reset and a RemFit node change refresh AutoFit's visibility and enabled
      // state.
      Session.RemFit.NodeChanged += RemFit_NodeChanged;

      // Runs after every detection command above is registered, because it fetches each one by id.
      InitializeDetectionCommands();
    }

    //-----------------------------------------------------------------------
    ///  <summary>
    ///  Disposes of our managed resources.
    ///  </summary>
    //-----------------------------------------------------------------------
    protected override void DoDisposeManagedResources()
    {
      // Commands are unregistered in about the reverse order of registration. The
      // TransactionManager, SessionStateChanged, ProgrammingChannelConfigurationChanged and RemFit
      // subscriptions are removed after the commands.
      Context.UnregisterStackCommand (Constants.Commands.Redo, CommandHandler_Redo);
      Context.UnregisterStackCommand (Constants.Commands.Undo, CommandHandler_Undo);
      Context.UnregisterSingletonCommand (Constants.Commands.QuitWithConfirmation,
                                          CommandHandler_QuitWithConfirmation);
      Context.UnregisterComplexCommand (Constants.Commands.ToggleStateMachine, OnStateMachine_StateChanged);
      Context.UnregisterSingletonComplexCommand (Constants.Commands.SaveOnly, CommandHandler_Save);
      Context.UnregisterSingletonComplexCommand (Constants.Commands.Save, CommandHandler_SaveAndQuit);
      Context.UnregisterSingletonCommand (Constants.Commands.SaveWithDialog,
                                          CommandHandler_SaveWithDialog);
      Context.UnregisterSingletonCommand (Constants.Commands.SaveAndQuitWithDialog,
                                          CommandHandler_SaveAndQuitWithDialog);
      Context.UnregisterSingletonCommand (Constants.Commands.RestoreHIAndQuit,
                                          CommandHandler_RestoreHIAndQuit);
      Context.UnregisterSingletonCommand (Constants.Commands.RestoreHI,
                                          CommandHandler_RestoreHI);
      Context.UnregisterSimpleCommand (Constants.Commands.Selection,
                                       CommandHandler_Selection);
      Context.UnregisterSimpleCommand (Constants.Commands.Detection,
                                       CommandHandler_Detection);

      Context.UnregisterSimpleCommand (Constants.Commands.GroupDetection,
                                       CommandHandler_GroupDetection);

      Context.UnregisterSimpleCommand (Constants.Commands.DetectionHiPro,
                                       CommandHandler_DetectionHiPro);

      Context.UnregisterSimpleCommand (Constants.Commands.DetectionNoahLink,
                                       CommandHandler_DetectionNoahLink);

      Context.UnregisterSimpleCommand (Constants.Commands.DetectionNoahLinkOrNearComWired,
                                       CommandHandler_DetectionNoahLinkOrNearComWired);

      Context.UnregisterSimpleCommand (Constants.Commands.DetectionNearComWireless,
                                       CommandHandler_DetectionNearComWireless);

      Context.UnregisterSimpleCommand (Constants.Commands.DetectionExpressLink,
                                       CommandHandler_DetectionExpressLink);

      Context.UnregisterSimpleCommand (Constants.Commands.DetectionConnectLink,
                                       CommandHandler_DetectionConnectLink);

      Context.UnregisterSimpleCommand (Constants.Commands.AutoFit,
                                       CommandHandler_AutoFit);

      Context.UnregisterSimpleCommand (Constants.Commands.StartOrReinitializeFitting,
                                       CommandHandler_StartOrReinitializeFitting);

      Session.NodeChanged -= Session_NodeChanged;

      // Stop monitoring undoable actions:
      Context.ActionManager.UndoableActionStarted -= OnUndoableActionStarted;
      Context.ActionManager.UndoableActionCompleted -= OnUndoableActionCompleted;

      Context.ActionManager.ActionsReset -= Connection_ProgrammingChannelConfigurationChanged;
      Session.Connection.ProgrammingChannelConfigurationChanged -= Connection_ProgrammingChannelConfigurationChanged;

      Context.ActionManager.ActionsReset -= RemFit_NodeChanged;
      Session.RemFit.NodeChanged -= RemFit_NodeChanged;

      Session.SessionStateChanged -= Session_StateChanged;
      Session.TransactionManager.NodeChanged -= TransactionManager_NodeChanged;

      // The base class disposes last, after this class has removed what it added.
      base.DoDisposeManagedResources();
    }

    /// <summary>
    /// Picks the state machine file. In EasyFit mode it loads the EasyFit file and the mode stays
    /// EasyFit. In any other mode it loads the prefitting file when the session state is Prefitting
    /// and the fitting file otherwise, then forces the mode to Standard. Example: UIMode Standard
    /// with state Prefitting loads "StateMachine.Prefitting.xml". UIMode EasyFit loads the EasyFit
    /// file whatever the session state.
    /// </summary>
    protected virtual void LoadNewStateMachine()
    {
      if (RuntimePreferences.UIMode == UIMode.EasyFit)
      {
        LoadNewStateMachine ("StateMachine.EasyFit.Pharos.xml");
        RuntimePreferences.UIMode = UIMode.EasyFit;
      }
      else
      {
        LoadNewStateMachine (Session.Data.SessionState ==
                             BLFacade.SessionState.Prefitting
                             ? "StateMachine.Prefitting.xml"
                             : "StateMachine.Fitting.Pharos.xml");

        RuntimePreferences.UIMode = UIMode.Standard;
      }
    }

    /// <summary>
    /// The reload is timed inside a performance scope whose label includes the session state read
    /// when the event arrives.
    /// </summary>
    private void Session_StateChanged(Object sender, EventArgs e)
    {
      using (Performance.GetScope(string.Format(
        "FittingCommandHandlers.Session_StateChanged( {0} )", Session.Data.SessionState)))
      {
        LoadNewStateMachine();
      }
    }

    /// <summary>
    /// Reads the available channels and sets detection command visibility. The generic Detection
    /// command shows only when exactly one channel is available, and GroupDetection shows in every
    /// other case, including zero channels. Each channel-specific command shows when its channel is
    /// in the list. Example: channels {HiPro, NoahLink} hide Detection, show GroupDetection,
    /// DetectionHiPro and DetectionNoahLink, and hide the other four.
    /// </summary>
    private void InitializeDetectionCommands()
    {
      IList<ProgrammingChannel> channels = Session.Connection.Data.AvailableProgrammingChannels;
      Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.Detection.ToString()).Visible =
        channels.Count == 1;
      Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.GroupDetection.ToString()).Visible =
        channels.Count != 1;
      Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.DetectionHiPro.ToString()).Visible =
        channels.Contains(ProgrammingChannel.HiPro);
      Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.DetectionNoahLink.ToString()).Visible =
        channels.Contains(ProgrammingChannel.NoahLink);
      Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.DetectionNoahLinkOrNearComWired.ToString()).
        Visible = channels.Contains(ProgrammingChannel.NoahLinkOrNearComWired);
      Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.DetectionNearComWireless.ToString()).Visible =
        channels.Contains(ProgrammingChannel.NearComWireless);
      Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.DetectionExpressLink.ToString()).Visible =
        channels.Contains(ProgrammingChannel.ExpressLink);
      Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.DetectionConnectLink.ToString()).Visible =
        channels.Contains(ProgrammingChannel.ConnectLink);
    }

    private void CommandHandler_Detection(SimpleAction action)
    {
      // The generic command detects on whichever channel the connection reports as active at the
      // time it runs.
      CommandHandler_Detection (action, Session.Connection.Data.ActiveProgrammingChannel);
    }

    private void CommandHandler_GroupDetection(SimpleAction action)
    {
    }

    private void CommandHandler_DetectionHiPro(SimpleAction action)
    {
      CommandHandler_Detection(action, ProgrammingChannel.HiPro);
    }

    private void CommandHandler_DetectionNoahLink(SimpleAction action)
    {
      CommandHandler_Detection(action, ProgrammingChannel.NoahLink);
    }

    private void CommandHandler_DetectionNoahLinkOrNearComWired(SimpleAction action)
    {
      CommandHandler_Detection(action, ProgrammingChannel.NoahLinkOrNearComWired);
    }

    private void CommandHandler_DetectionNearComWireless(SimpleAction action)
    {
      CommandHandler_Detection(action, ProgrammingChannel.NearComWireless);
    }

    private void CommandHandler_DetectionExpressLink(SimpleAction action)
    {
      CommandHandler_Detection(action, ProgrammingChannel.ExpressLink);
    }

    private void CommandHandler_DetectionConnectLink(SimpleAction action)
    {
      CommandHandler_Detection(action, ProgrammingChannel.ConnectLink);
    }

    /// <summary>
    /// Shows the wait cursor, then pushes a new session, pops the prior one and discards a session,
    /// which is the same swap sequence CommandHandler_Selection uses. The context's active session
    /// is then returned, cast to the V01 ISession.
    /// </summary>
    private BLFacade.V01.ISession RecreateSession ()
    {
      Context.ShowWaitCursor(true);
      Context.PushNewSession();
      Context.PopPriorSession();

      DiscardSession();

      return Context.GetActiveSession<BLFacade.V01.ISession>();
    }

    private void CommandHandler_StartOrReinitializeFitting(SimpleAction action)
    {
      // Everything runs inside a performance scope and the session updater. Both are disposed only
      // after fitting has started, communication has resumed and the transaction manager has been
      // reset.
      using (Performance.GetScope("CommandHandler_StartOrReinitializeFitting"))
      using (Session.GetUpdater())
      {
        // We suspend communications during this potentially time intensive
        // task so we can ignore any 'SessionStateChanged' notifications we might receive.
        // We will force it to resume on the last command only.
        Session.Connection.Data.SuspendCommunication();
        // StartFitting runs only between the suspend and resume calls. The transaction manager is
        // reset afterwards, still inside the updater scope.
        Session.Data.StartFitting ();
        Session.Connection.Data.ResumeCommunication();

        // Reset all transitions and program configs
        Session.TransactionManager.Data.Reset ();
      }
    }

    /// <summary>
    /// Visible follows IsAvailable and Enabled follows CanStartRemFit, each set on its own. AutoFit
    /// can therefore be shown but disabled when RemFit is available but cannot start.
    /// </summary>
    private void RemFit_NodeChanged (Object sender, EventArgs e)
    {
      using (Log.GetIndenter (Log.TraceLevel.Verbose, "StartupCommandHandlers::RemFit_NodeChanged()"))
      {
        var autofit = Context.ActionManager.GetCommand<SimpleCommand> (Constants.Commands.AutoFit.ToString ());

        autofit.Visible = Session.RemFit.IsAvailable;
        autofit.Enabled = Session.RemFit.CanStartRemFit;
      }
    }

    /// <summary>
    /// Save is fetched as a ComplexCommand, which matches its complex registration. Its Enabled
    /// flag simply mirrors CanStartSaveFlow.
    /// </summary>
    private void Session_NodeChanged (Object sender, EventArgs e)
    {
      Context.ActionManager.GetCommand<ComplexCommand> (Constants.Commands.Save.ToString ()).Enabled = Session.Data.CanStartSaveFlow;
    }

    /// <summary>
    /// Shows the wait cursor and holds the fitting update lock while the RemFit dialog presenter is
    /// created, initialized and shown. After Show returns, the presenter is disposed first and then
    /// the lock. Any exception is logged and rethrown, so the caller still sees the failure.
    /// </summary>
    private void CommandHandler_AutoFit (SimpleAction action)
    {
      using (Performance.GetScope ("CommandHandler_AutoFit"))
      {
        try
        {
          Context.ShowWaitCursor (true);

          using (Session.Fitting.GetUpdateLock())
          using (var dlgPresenter = PresenterProvider.CreatePresenter<RemFitDialogPresenter>(
            "RemFitDialogPresenter", Context))
          {
            dlgPresenter.Initialize();
            dlgPresenter.Show();
            // The wait cursor is requested again after the dialog closes, while the lock is still
            // held.
            Context.ShowWaitCursor (true);
          }
        }
        catch (Exception ex)
        {
          Log.Error (ex, "Failed to create the RemFit dialog.");
          throw;
        }
      }
    }

    //---------------------------------------------------------------------
    /// <summary>Command to commit the state and continue, showing report</summary>
    ///
    /// <param name="action">The SimpleAction that triggered the command.</param>
    //---------------------------------------------------------------------
    private void CommandHandler_Selection(SimpleAction action)
    {
      // These locals live outside the click lambda because it sets them and the code after the
      // wizard reads or disposes them. acceptHiSelection also makes the lambda's body run only on
      // the first Accept click.
      bool acceptHiSelection = false;
      Evvonex.Common.Sides sidesToShowHiTransferResult = new Evvonex.Common.Sides();
      System.IDisposable activeSession = null;
      System.IDisposable updater = null;

      using (Log.GetIndenter("CommandHandler_Selection"))
      {
        try
        {
          ISelectionData selectionData = Session.Selection.Data;

          // When a selection must be started, the family is preset from the selected family key,
          // which is read and reset in one call. Otherwise the default preset is used.
          if (FmiHelpers.MustStartSelection)
          {
            selectionData.PresetFamily(FmiHelpers.GetSelectedFamilyKeyAndReset());
          }
          else
          {
            selectionData.PresetFamily();
          }

          try
          {
            using (HISelectionWizardPresenter prefittingWizardPresenter
              = PresenterProvider.CreateAndInitializePresenter<HISelectionWizardPresenter>(
                "HISelectionWizardPresenter", Owner))
            {
              // This handler runs while the wizard is shown and captures the locals above by
              // closure. A second click only shows the wait cursor again.
              prefittingWizardPresenter.btnAccept.Click += (sender, e) =>
              {
                Context.ShowWaitCursor(true);

                if (acceptHiSelection == false)
                {
                  // First call
                  acceptHiSelection = true;

                  // Update the session that will be discarded so it doesn't go invalid!
                  sidesToShowHiTransferResult = Session.Selection.Data.SidesToShowHiTransferResult;

                  // Done once to combined session update for both accepts
                  updater = Session.GetUpdater();

                  // The commit result is only logged. The flow after the wizard goes on whether it
                  // succeeded or failed.
                  bool commitHiSelectionResult = selectionData.CommitSelection();

                  Log.DetailedFlow(
                    "CommandHandler_Selection: applying HISelection and swapping sessions: {0}",
                    commitHiSelectionResult ? "success" : "FAILED");

                  // When there are sides to show a transfer result for, the session swap happens
                  // right here inside the click handler. The new active session is kept in
                  // activeSession for disposal in the outer finally.
                  if (!sidesToShowHiTransferResult.IsEmpty)
                  {
                    Context.PushNewSession();
                    Context.PopPriorSession();
                    DiscardSession();

                    activeSession = Context.GetActiveSession<BLFacade.V01.ISession>();
                  }
                }
              };

              prefittingWizardPresenter.Show();
            }
          }
          catch (Exception ex)
          {
            Log.Error(ex, "Exception in HISelection dialog!");
            throw;
          }
          finally
          {
            // The updater opened on the first Accept is disposed once the wizard has closed or
            // thrown. If Accept was never clicked, updater is still null here.
            DisposeSafely(ref updater);
          }

          // Did user proceed past HISelection dialog?
          if (acceptHiSelection)
          {
            // After the wizard there are three outcomes. An accept with transfer sides has already
            // swapped the session, so it clears the visited states and last tab and loads the
            // fitting state machine. An accept without sides swaps the session now and starts the
            // prefitting state machine. Closing without an accept cancels the selection.
            Context.ShowWaitCursor(true);

            if (!sidesToShowHiTransferResult.IsEmpty)
            {
              // User is doing a transfer...

              RuntimePreferences.ClearVisitedStates();
              Session.Preferences.Data.LastTab.Clear();

              // ...to show the HITransferResult dialog...
              LoadNewStateMachine ("StateMachine.Fitting.Pharos.xml");
            }
            else
            {
              // ...otherwise, user is doing a from scratch...
              Context.PushNewSession();
              Context.PopPriorSession();
              DiscardSession();

              // .. to start at the Input Audiogram dialog...
              RuntimePreferences.ClearVisitedStates();
              // The visited states are recorded after the clear, so the prefitting flow starts
              // with exactly these two marked as visited.
              RuntimePreferences.RecordVisitedState
                ("stateEditHearingAid");
              RuntimePreferences.RecordVisitedState
                ("stateClient");
              Session.Preferences.Data.LastTab.Clear();

              LoadNewStateMachine("StateMachine.Prefitting.xml");
            }
          }
          else
          {
            // It is safe to leave things alone if user closed dialog w/o committing HI selection
            // as no session was updated...
            Session.Selection.Data.CancelSelection();
          }
        }
        finally
        {
          // activeSession is non-null only when the transfer branch of the click handler swapped
          // sessions.
          DisposeSafely(ref activeSession);
        }
      }
    }

    //---------------------------------------------------------------------
    ///  <summary>
    ///  Restores the original Hearing Instrument which was loaded during HIS.
    ///  </summary>
    ///
    ///  <param name="action">
    ///  The SimpleAction that triggered the command.
    ///  </param>
    //---------------------------------------------------------------------
    private void CommandHandler_RestoreHIAndQuit(SimpleAction action)
    {
      // Try to archive and disconnect any of the Hearing Instruments...
      if (Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.RestoreHI.ToString()).Execute())
        Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.Quit.ToString()).Execute
          ();
      else
        action.Cancel();
    }

    /// <summary>
    /// All work runs while FmiModuleState ignores close requests. When StartRestoreFlow returns
    /// null, no wizard is shown and the action is not cancelled.
    /// </summary>
    private void CommandHandler_RestoreHI(SimpleAction action)
    {
      using (FmiModuleState.IgnoreCloseRequests)
      {
        Context.ShowWaitCursor(true);

        IFlowController controller = Session.Data.StartRestoreFlow ();

        if (controller != null)
        {
          using (EndSessionWizardPresenter endSessionWizardPresenter
            = PresenterProvider.CreateAndInitializePresenter<EndSessionWizardPresenter>(
              "EndSessionWizardPresenter", Owner))
          {
            endSessionWizardPresenter.Show();

            // Cancellation is detected only by this exact status string. Any other value leaves
            // the action uncancelled.
            if (Session.Data.EndSessionStatusInformation == "Canceled")
              action.Cancel();
          }
        }
      }
    }

    //---------------------------------------------------------------------
    ///  <summary>
    ///  Command handler for the SaveOnly command.
    ///  </summary>
    ///
    ///  <param name="action">The ComplexAction that triggered the command.</param>
    //---------------------------------------------------------------------

    private void CommandHandler_Save(ComplexAction action)
    {
      // Uses the same pattern as RestoreHI but starts the save flow. A null controller ends the
      // handler without showing the wizard or cancelling the action.
      using (FmiModuleState.IgnoreCloseRequests)
      {
        Context.ShowWaitCursor(true);

        // Get MCN....
        IFlowController controller = Session.Data.StartSaveFlow ();

        // ...if user didn't cancel.
        if (controller != null)
        {
          using (EndSessionWizardPresenter endSessionWizardPresenter =
            PresenterProvider.CreateAndInitializePresenter<EndSessionWizardPresenter>(
              "EndSessionWizardPresenter", Owner))
          {
            endSessionWizardPresenter.Show();

            // A status of "Canceled" cancels the action, which lets CommandHandler_SaveAndQuit
            // skip Quit.
            if (Session.Data.EndSessionStatusInformation == "Canceled")
              action.Cancel();
            else
            {
              // If m_StateEndFitting is enabled it means the session is unsaved.
              SimpleCommand endFittingCommand = Context.ActionManager.GetCommand<SimpleCommand>
                ("stateEndFitting");

              // The end-fitting command runs after a successful save only when it is enabled.
              if (endFittingCommand.Enabled)
              {
                endFittingCommand.Execute();
              }
            }
          }
        }
      }
    }

    private void CommandHandler_SaveAndQuit(ComplexAction action)
    {
      // SaveOnly receives the triggering command's options before it runs, so both save paths see
      // the same options.
      ComplexCommand saveCommand = Context.ActionManager.GetCommand<ComplexCommand>(Constants.Commands.SaveOnly.ToString());
      saveCommand.CommandOptions = action.Command.CommandOptions;

      // execute the save command
      if (saveCommand.Execute())
      {
        // Quit runs only when SaveOnly's Execute returns true. Otherwise the Save action itself is
        // cancelled.
        Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.Quit.ToString()).Execute();
      }
      // save was canceled, cancel quit
      else
        action.Cancel();
    }

    private void CommandHandler_SaveAndQuitWithDialog(SimpleAction action)
    {
      // Follows the same chain as CommandHandler_SaveAndQuit, but runs SaveWithDialog before Quit
      // and copies no options.
      if (Context.ActionManager.GetCommand<SimpleCommand>(
        Constants.Commands.SaveWithDialog.ToString()).Execute())
        Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.Quit.ToString()).Execute
          ();
      else
        action.Cancel();
    }

    /// <summary>
    /// SelectedItemCount is how many entries were picked from the Undo list. Picking three passes 3
    /// to Undo.
    /// </summary>
    private void CommandHandler_Undo(StackAction action)
    {
      Session.TransactionManager.Data.Undo(action.Command.SelectedItemCount);
    }

    private void CommandHandler_Redo(StackAction action)
    {
      // Works like Undo, with the count taken from the Redo list.
      Session.TransactionManager.Data.Redo(action.Command.SelectedItemCount);
    }

    private void OnUndoableActionStarted(Object sender, ActionManagerEventArgs e)
    {
      // The action id stored with the transaction is what UpdateStackCommand later uses to find
      // the executed action's description.
      Session.TransactionManager.Data.StartTransaction(
        Token.TextOrEmptyOf(e.Action.Description), e.Action.Id,e.Action.BaseCommand.TimeoutInMiliseconds);
    }

    private void OnUndoableActionCompleted(Object sender, ActionManagerEventArgs e)
    {
      // Closes the transaction opened in OnUndoableActionStarted.
      Session.TransactionManager.Data.EndTransaction();
    }

    private void TransactionManager_NodeChanged(Object sender, EventArgs e)
    {
      // Both lists are rebuilt on every change, because one transaction change can affect the undo
      // list and the redo list together.
      UpdateUndoList();
      UpdateRedoList();
    }

    private void UpdateUndoList()
    {
      StackCommand undoCommand = Context.ActionManager.GetCommand<StackCommand>(Constants.Commands.Undo.ToString());

      UpdateStackCommand(undoCommand, Session.TransactionManager.Data.UndoList);
    }

    private void UpdateRedoList()
    {
      StackCommand redoCommand = Context.ActionManager.GetCommand<StackCommand>(Constants.Commands.Redo.ToString());

      UpdateStackCommand(redoCommand, Session.TransactionManager.Data.RedoList);
    }

    /// <summary>
    /// Clears the stacked entries and refills them inside the command's updater. Transactions whose
    /// action id no longer resolves to an executed action are skipped. Example: three transactions
    /// with one unresolved id give two entries. An action without a description gets a fallback
    /// token built from its command id.
    /// </summary>
    private void UpdateStackCommand(StackCommand stackCommand, IEnumerable<ITransaction> transactionList)
    {
      using (stackCommand.GetUpdater())
      {
        stackCommand.StackedCommands.Clear();

        foreach (ITransaction transaction in transactionList)
        {
          BaseAction action = Context.ActionManager.GetExecutedAction(transaction.ActionId);

          if (action != null)
            stackCommand.StackedCommands.Add
              (action.Description ?? new Token("ACTION_DESCRIPTION FOR {0}", action.BaseCommand.CommandId));
        }
      }
    }

    private void Connection_ProgrammingChannelConfigurationChanged(Object sender, EventArgs e)
    {
      // Recomputes detection visibility from the current channel list, so a newly available or
      // removed channel shows or hides its command.
      InitializeDetectionCommands();
    }

    private void OnStateMachine_StateChanged(ComplexAction action)
    {
      // The undo group changes only when the options are a BaseStatePresenter whose children all
      // share one undo stack. In that case the group id becomes the state id; otherwise the
      // current group stays.
      BaseStatePresenter baseStatePresenter = action.Command.CommandOptions as BaseStatePresenter;

      if (baseStatePresenter != null && baseStatePresenter.AllChildrenUseSameUndoStack)
        Session.TransactionManager.Data.ActiveUndoGroupId = baseStatePresenter.StateId;
    }
  }
}
