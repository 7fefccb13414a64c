using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
  public partial class StartupCommandHandlers
  {
    //---------------------------------------------------------------------
    ///  <summary>
    ///  Quits after the user has confirmed it; a No cancels the action.
    ///  </summary>
    //---------------------------------------------------------------------
    private void CommandHandler_QuitWithConfirmation (SimpleAction action)
    {
      if (!AskYesNo (Tokens.DLT_WARNING, Tokens.FromId ("MSG_QUIT_CONFIRMATION")) ||
          !Context.ActionManager.GetCommand<SimpleCommand> (Constants.Commands.Quit.ToString ()).Execute ())
      {
        action.Cancel ();
      }
    }

    //---------------------------------------------------------------------
    ///  <summary>
    ///  Shows the save dialog and, when it is confirmed, runs the save flow (SaveOnly). Closing
    ///  the dialog otherwise, or a cancelled save, cancels the action.
    ///  </summary>
    //---------------------------------------------------------------------
    private void CommandHandler_SaveWithDialog (SimpleAction action)
    {
      bool confirmed;
      using (var dialog = PresenterProvider.CreateAndInitializePresenter<SaveAndQuitDialogPresenter> ("SaveAndQuitDialogPresenter", Owner))
      {
        dialog.Show ();
        confirmed = dialog.DialogResult.HasValue && dialog.DialogResult == dialog.btnOK.Token;
      }

      if (!confirmed ||
          !Context.ActionManager.GetCommand<ComplexCommand> (Constants.Commands.SaveOnly.ToString ()).Execute ())
      {
        action.Cancel ();
      }
    }

    //---------------------------------------------------------------------
    ///  <summary>
    ///  Runs the detection flow on the given programming channel. A cancelled flow, or one that
    ///  cannot start, cancels the action.
    ///  </summary>
    //---------------------------------------------------------------------
    private void CommandHandler_Detection (SimpleAction action, ProgrammingChannel channel)
    {
      using (Log.GetIndenter ("CommandHandler_Detection({0})", channel))
      {
        Context.ShowWaitCursor (true);
        try
        {
          using (var detection = PresenterProvider.CreatePresenter<HIDetectionStatePresenter> ("HIDetectionStatePresenter", Owner))
          {
            detection.ProgrammingChannel = channel;
            detection.Initialize ();
            detection.Show ();

            if (detection.DialogResult == Tokens.BTN_CANCEL)
            {
              action.Cancel ();
            }
          }
        }
        catch (BaseFlowStatePresenter.CannotStartException ex)
        {
          Log.Warning ("Detection on {0} cannot start: {1}", channel, ex.Message);
          action.Cancel ();
        }
      }
    }
  }
}
