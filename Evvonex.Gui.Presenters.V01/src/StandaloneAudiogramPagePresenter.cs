/*
 * Shows the standalone audiogram page with the creation date of the audiogram editor's data and
 * lets the user open the audiogram editor dialog. DoInitialize freezes the business-logic session.
 * Activation subscribes the edit button and fills the date label, and deactivation unsubscribes
 * it. While the dialog runs, this presenter and ReportGraphData both carry a flag saying the
 * editor is active, and the flags are cleared in a finally block even if opening the dialog fails.
 */
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Reports.V01;
using Evvonex.Vcl.Common;
using System;
using System.Linq;

namespace Evvonex.Gui.Presenters.V01
{
  public class StandaloneAudiogramPagePresenter : BaseAudiogramPagePresenter
	{
		#region Properties

    public ILabel lblCreationDate;
    public ITrigger btnEditAudiograms;
    public ITrigger trigNewFitting;
    public ITrigger trigFollowUp;

    public bool IsAudiogramEditorDialogPresenterStarted { get; private set; }

    #endregion // Properties

    #region Methods

    protected override void DoInitialize()
    {
      base.DoInitialize();
      Session.FreezeBlSession();
    }

		protected override void OnActivate()
		{
      // Subscribed before base activation, then UpdateData fills the date label.
      btnEditAudiograms.Click +=BtnEditAudiograms_Click;
      base.OnActivate();
      UpdateData();
		}

    protected override void OnDeactivate()
    {
      btnEditAudiograms.Click -= BtnEditAudiograms_Click;
      base.OnDeactivate();
    }

    protected override void DoDisposeManagedResources()
    {
      // The inherited graph fields are disposed here before the base class releases its own
      // resources.
      Evvonex.Gui.Presenters.V01.BasePresenter.DisposeSafely(ref graphLeft);
      Evvonex.Gui.Presenters.V01.BasePresenter.DisposeSafely(ref graphRight);
      base.DoDisposeManagedResources();
    }

    private void BtnEditAudiograms_Click(object sender, EventArgs e)
    {
      try
      {
        Context.ShowWaitCursor(true);
        // A chained assignment: the flag on ReportGraphData and this presenter's property both
        // become true.
        IsAudiogramEditorDialogPresenterStarted = ReportGraphData.IsStandaloneAudiogramEditorActive = true;


        //Problem with audiogram editor result handling and the stand alone audiogram view from
        //Var settings. ViewOwner is set to nothing in flowcontrol mode
        using (var dialog = PresenterProvider.CreateAndInitializePresenter<AudiogramEditorDialogPresenter>("AudiogramEditorDialogPresenter", Context))
        {
          dialog.View.Token = Tokens.DLT_AUDIOGRAM;
          dialog.ViewOwner = this.View;
          dialog.Show();
          // The creation date is refreshed after Show returns, while the dialog is still inside
          // the using block.
          UpdateData();
        }
      }
      finally
      {
        // Runs whether or not the dialog opened, so neither flag stays set after an exception.
        IsAudiogramEditorDialogPresenterStarted = ReportGraphData.IsStandaloneAudiogramEditorActive = false;
      }
    }

    #endregion // Methods


    #region Helpers

    private void UpdateData()
    {
      var creationDate = Session.Client.Audiometry.Views[Evvonex.Gui.BLFacade.AudiogramSource.AudiogramEditor].Data.DateOfCreation;

      // An empty or null date clears the label; otherwise the date is appended to the created
      // label with a colon.
      lblCreationDate.Token = !string.IsNullOrEmpty(creationDate)
        ? Evvonex.Localization.Token.MergeWithColon(Tokens.LBL_AUDIOGR_CREATED, creationDate)
        : null;
    }
    
    #endregion
  }
}
