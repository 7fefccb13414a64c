/*
 * Drives the save-and-quit page. It creates the saveInfo child presenter and connects the save and
 * cancel triggers to the CommitFitting and Cancel commands. The save trigger is enabled only while
 * the session data allow the save flow, and this is checked again on every session node change.
 */
using Evvonex.Gui.Common;

namespace Evvonex.Gui.Presenters.V01
{
  using Vcl = Evvonex.Vcl.Common;
  public class SaveAndQuitPrefittingPagePresenter : BasePagePresenter
  {
    public SaveInfoPresenter saveInfo;
    public Evvonex.Vcl.Common.ITrigger trigSave;
    public Evvonex.Vcl.Common.ITrigger trigCancel;
    #region Protected Methods

    protected override void DoInitialize()
    {
      base.DoInitialize();

      // The save handler needs this instance and throws if it is missing.
      saveInfo = PresenterProvider.CreateAndInitializePresenter<SaveInfoPresenter>(this, "saveInfo");

      Session.NodeChanged += Session_NodeChanged;

      // Sets the initial enabled state before any node change arrives.
      UpdateSaveTrigger();

      this.trigSave.Click += HandleTrigSave_Click;
      this.trigCancel.Click += HandleTrigCancel_Click;
    }

    protected override void DoDisposeManagedResources()
    {
      DisposeSafely(ref this.saveInfo);
      base.DoDisposeManagedResources();
    }

    #endregion // Protected Methods

    #region Private methods

    private void HandleTrigSave_Click(object sender, System.EventArgs e)
    {
      if (this.saveInfo == null)
      {
        throw new System.Exception("No SaveInfo instance found!");
      }

      // The comment is stored in the BL before CommitFitting runs, so the commit includes it.
      this.saveInfo.UpdateCommentInBL();
      this.Context.ActionManager.GetCommand<Vcl.ComplexCommand>(Constants.Commands.CommitFitting.ToString()).Execute();
    }

    private void HandleTrigCancel_Click(object sender, System.EventArgs e)
    {
      this.Context.ActionManager.GetCommand<Vcl.SimpleCommand>(Constants.Commands.Cancel.ToString()).Execute();
    }

    private void Session_NodeChanged(object sender, System.EventArgs e)
    {
      UpdateSaveTrigger();
    } 
    #endregion // Private methods

    #region Private Methods

    private void UpdateSaveTrigger()
    {
      SaveAndQuitPrefittingPagePresenter presenter = this;
      // Mirrors CanStartSaveFlow directly into the trigger's enabled state.
      if (presenter.Session.Data.CanStartSaveFlow)
      {
        presenter.trigSave.Enabled = true;
      }
      else
      {
        presenter.trigSave.Enabled = false;
      }
    }
    #endregion // Private Methods
  }
}
