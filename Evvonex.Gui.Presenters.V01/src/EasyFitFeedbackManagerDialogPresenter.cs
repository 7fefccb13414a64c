/*
 * Runs a modal feedback dialog by mirroring a flow controller's state machine in its buttons,
 * labels, picture and progress bar. Configure sets the sides before initialization. DoInitialize
 * opens a labelled undo scope, gets a flow controller for those sides and subscribes to its
 * events. Button clicks become named flow actions. State changes rebuild the visible controls and
 * swap in fresh state information. A finished flow closes the undo scope and the dialog. A
 * cancelled flow also undoes one transaction step. DoDisposeManagedResources unsubscribes and
 * disposes the controller and the information object.
 */
using System;

using Evvonex.Common;
using Evvonex.Localization;
using static Evvonex.Vcl.Common.ActionManager;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Vcl.Common;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.Presenters.V01
{
	/// <summary>
  ///   Implements the <see cref="EasyFitFeedbackManagerDialogPresenter" /> class.
  /// </summary>
  public class EasyFitFeedbackManagerDialogPresenter : BaseModalDialogPresenter
  {
		#region Private fields 

    /// <summary>
    /// Opened in DoInitialize and disposed when the flow finishes, is cancelled, or the happy
    /// action runs.
    /// </summary>
    private UndoableActionScope _undoableActionScope;
    
    // Comment: GUI controller
		private IFlowController _flowController;
    /// <summary>
    /// Information for the current flow state. It is replaced on each state change and disposed
    /// before it is replaced.
    /// </summary>
    private IFlowInformation _flowInformation;
    
    #endregion

    #region Public fields
		public ILabel lblInstructions;

		public ITrigger btnClose;
		public ITrigger btnAbort;
		public ITrigger btnContinue;
		public ITrigger btnHappy;
		public ITrigger btnNotHappy;
		public ITrigger btnPicHappy;
		public ITrigger btnPicNotHappy;

		public ILabel lblNotHappyInfo;
		public IPicture pbxNotHappyInfo;

		public IPicture pbxInformation;

		public IProgress prgProgress;

    #endregion

    #region Public properties

    /// <summary>
		///   Gets or sets the sides.
		/// </summary>
		public Sides Sides { get; set; }

    #endregion

    /// <summary>
    ///   Configures this instance.
    /// </summary>
    /// <remarks>
    ///   Do not access the Session object in this method.
    ///   The presenter is not initialized yet.
    /// </remarks>
    public void Configure(Sides sides)
		{
      Sides = sides;
		}

    #region Protected methods

    #region disposal methods

    protected override void DoInitialize()
    {
			base.DoInitialize();

			// Falls back to every available side when the configured sides are not all available.
			// For example, Both requested with only the left side available becomes Left.
			if (!Session.AvailableSides.Contains(Sides))
			{
				Sides = Session.AvailableSides;
			}

			Session.NodeChanged += Session_NodeChanged;

			btnClose.Click += BtnClose_Click;
			btnAbort.Click += BtnAbort_Click;
			btnContinue.Click += BtnContinue_Click;
			btnHappy.Click += BtnHappy_Click;
			// The text button and the picture button share one handler, so both trigger the same
			// action.
			btnPicHappy.Click += BtnHappy_Click;

			btnNotHappy.Click += BtnNotHappy_Click;
			btnPicNotHappy.Click += BtnNotHappy_Click;

			pbxInformation.Visible = false;
			pbxNotHappyInfo.Visible = false;

      // The undo label joins the feedback token with a side token through the "{0} {1}" format.
      // Both sides take precedence over a single side.
      if (Sides.HasBoth)
			{
				_undoableActionScope = ((VclContext)Context).ActionManager.GetUndoableActionScope(
					new Token("{0} {1}", Tokens.LBL_EASY_REDUCE_FEEDBACK, Tokens.UNDO_BOTH));
			}
      else if (Sides.HasLeft)
			{
				_undoableActionScope = ((VclContext)Context).ActionManager.GetUndoableActionScope(
					new Token("{0} {1}", Tokens.LBL_EASY_REDUCE_FEEDBACK, Tokens.UNDO_LEFT));
			}
      else if (Sides.HasRight)
			{
				_undoableActionScope = ((VclContext)Context).ActionManager.GetUndoableActionScope(
					new Token("{0} {1}", Tokens.LBL_EASY_REDUCE_FEEDBACK, Tokens.UNDO_RIGHT));
			}

			// The controller comes from the feedback data of the SYSFB slot. It is disposed in
			// DoDisposeManagedResources.
			_flowController = Session.Fitting.Slots[SlotId.SYSFB].Feedback.Data.GetDisposableEasyFitFlowController(Sides);

			_flowController.StateChanged += FlowController_StateChanged;
			_flowController.ControlChanged += FlowController_ControlChanged;
			_flowController.Canceled += FlowController_Canceled;
			_flowController.Finished += FlowController_Finished;
    }
    
    protected override void DoDisposeManagedResources()
    {
      Session.NodeChanged -= Session_NodeChanged;

      _flowController.StateChanged -= FlowController_StateChanged;
      _flowController.ControlChanged -= FlowController_ControlChanged;
			_flowController.Canceled -= FlowController_Canceled;
      _flowController.Finished -= FlowController_Finished;

      // The information object exists only after a state that had state information, so it may
      // still be null here.
      if (_flowInformation != null)
      {
        _flowInformation.InformationListChanged -= Information_InformationListChanged;
        _flowInformation.ProgressChanged -= Information_ProgressChanged;
      }
      BasePresenter.DisposeSafely(ref _flowInformation);
      BasePresenter.DisposeSafely(ref _flowController);
      base.DoDisposeManagedResources();
    }

    #endregion

    #region events

    protected override void OnActivate()
    {
      base.OnActivate();
			// initial call to initialize GUI
			FlowController_StateChanged(this, EventArgs.Empty);
    }

    #endregion
    #endregion

    #region Private methods

    /// <summary>
    /// Runs a flow action only if the controller reports that it exists. Any exception is logged,
    /// not rethrown, so a failing action leaves the dialog open.
    /// </summary>
    private void ExecuteActionSafely(string action)
    {
      try
      {          
        if (_flowController.ActionExists(action))
        {
          _flowController.ActionExecute(action);
        }
      }
      catch (Exception ex)
      {
        Log.Error(ex, @"Failed execute action '{0}'", action);
      }
    }

    #region events
    private void Session_NodeChanged(object sender, EventArgs e)
    {
    }

    private void BtnClose_Click(object sender, EventArgs e)
    {
      ExecuteActionSafely("close");
    }

    /// <summary>
    /// Sends the same "close" action as the Close button. It then re-reads which controls are
    /// available and disables Abort so it cannot be clicked twice.
    /// </summary>
    private void BtnAbort_Click(object sender, EventArgs e)
    {
      ExecuteActionSafely("close");

			FlowController_ControlChanged(this, EventArgs.Empty);
			btnAbort.Enabled = false;
    }

    private void BtnContinue_Click(object sender, EventArgs e)
    {
      ExecuteActionSafely("next");
    }


		/// <summary>
		/// Closes the undo scope before the happy action runs, then closes the dialog.
		/// </summary>
		private void BtnHappy_Click(object sender, EventArgs e)
    {
			if (_flowController.ActionAvailable("happy"))
      {
				_undoableActionScope.Dispose();

        ExecuteActionSafely("happy");

				Close();
      }
    }

    private void BtnNotHappy_Click(object sender, EventArgs e)
    {
      if (_flowController.ActionAvailable("unhappy"))
      {
        string curState = _flowController.StateId;
        // The unhappy action is sent only from the main state, even when the controller reports
        // that it is available in another state.
        if (curState == "ID_ERFB_ST_MAIN")
        {
          ExecuteActionSafely("unhappy");
        }
      }
    }

		/// <summary>
		/// Rebuilds the dialog for the controller's current state. The title comes from the state
		/// id. Each known state sets its own mix of visible buttons, and an unknown state leaves
		/// visibility unchanged. The previous information object is always replaced, and control
		/// enabling is refreshed at the end.
		/// </summary>
		private void FlowController_StateChanged(object sender, EventArgs e)
    {
			string curState = _flowController.StateId;

      View.TitleToken = TranslationHelper.GetToken(_flowController.StateId);

			if (curState == "ID_ERFB_ST_MAIN")
			{
        lblInstructions.Visible = true;

				lblNotHappyInfo.Visible = true;
				pbxNotHappyInfo.Visible = true;

				btnAbort.Visible = false;
				btnClose.Visible = true;
				btnContinue.Visible = false;

				btnNotHappy.Visible = true;
				btnHappy.Visible = true;

				btnPicNotHappy.Visible = true;
				btnPicHappy.Visible = true;

				prgProgress.Visible = false;
			}
			else if (curState == "ID_ERFB_ST_MEASUREINFO")
			{
				lblNotHappyInfo.Visible = false;
				pbxNotHappyInfo.Visible = false;

				btnAbort.Visible = true;
				btnClose.Visible = false;
				btnContinue.Visible = true;
				btnContinue.Enabled = true;

				btnNotHappy.Visible = false;
				btnHappy.Visible = false;

				btnNotHappy.Visible = false;
				btnPicNotHappy.Visible = false;

				btnPicHappy.Visible = false;

				// The progress bar is reset to a 0–100 range so that ProgressPercent values map
				// onto it directly.
				prgProgress.Value = 0;
				prgProgress.Minimum = 0;
				prgProgress.Maximum = 100;
			}
			else if (curState == "ID_ERFB_ST_MEASURE")
			{
				lblNotHappyInfo.Visible = false;
				pbxNotHappyInfo.Visible = false;

				btnAbort.Visible = true;
				btnClose.Visible = false;
				btnContinue.Visible = true;
				btnContinue.Enabled = false;

				prgProgress.Visible = true;
			}
			else if (curState == "ID_ERFB_ST_ERROR")
			{
				btnAbort.Visible = false;
				btnClose.Visible = true;
				btnContinue.Visible = false;

				pbxNotHappyInfo.Visible = false;

				pbxInformation.Visible = true;

				prgProgress.Visible = false;

        // The error state stays shown with its message until the user closes the dialog.
      }

			// Unsubscribes before disposing so the old information object can no longer call back
			// into this presenter.
			if (_flowInformation != null)
			{
				_flowInformation.InformationListChanged -= Information_InformationListChanged;
				_flowInformation.ProgressChanged -= Information_ProgressChanged;
			}
			BasePresenter.DisposeSafely(ref _flowInformation);

			// Clears the instruction text and hides the icon first, so a state without information
			// shows neither.
			lblInstructions.Token = null;
			pbxInformation.Visible = false;
			if (_flowController.HasStateInformation)
			{
				_flowInformation = _flowController.GetDisposableStateInformation();

				// Called once directly so the label and icon show the current entries before later
				// changes arrive through the event.
				Information_InformationListChanged(null, null);
				_flowInformation.InformationListChanged += Information_InformationListChanged;

        // Progress updates are subscribed only when the state reports progress.
        if (_flowInformation.HasProgress)
        {
          _flowInformation.ProgressChanged += Information_ProgressChanged;
        }
			}

			// initial call to initialize GUI
			FlowController_ControlChanged(this, EventArgs.Empty);
		}

		private void Information_ProgressChanged(object sender, EventArgs e)
		{
			prgProgress.Value = _flowInformation.ProgressPercent;
    }

		/// <summary>
		/// Reads a fresh information object from the controller, disposed by the using block,
		/// instead of _flowInformation. Only the first entry is shown.
		/// </summary>
		private void Information_InformationListChanged(object sender, EventArgs e)
		{
			// state's data
			using (var info = _flowController.GetDisposableStateInformation())
			{
				// Only one entry possible
				if (info.InformationIdList.Count > 0)
				{
					var data = info.InformationList[0];

					// either this or no localized token
					lblInstructions.Token = data.Name;

					// Warning and Critical groups get a message-box icon. Information and any
					// other group get an empty image name, but the picture is still made visible.
					switch (data.Group.ImageId)
					{
						case "Information":
							pbxInformation.ImageName = "";
							break;
						case "Warning":
							pbxInformation.ImageName = @"Buttons\Icons\MessageBox\Warning.png";
							break;
						case "Critical":
							pbxInformation.ImageName = @"Buttons\Icons\MessageBox\Error.png";
							break;
						default:
							pbxInformation.ImageName = "";
							break;
					}

					pbxInformation.Visible = true;
				}
			}
		}

		/// <summary>
		/// Only the main and measure states change which controls are enabled. In other states the
		/// enabled flags keep their earlier values.
		/// </summary>
		private void FlowController_ControlChanged(object sender, EventArgs e)
		{
			string curState = _flowController.StateId;
			if (curState == "ID_ERFB_ST_MAIN")
			{
				btnPicNotHappy.Enabled = _flowController.ActionAvailable("unhappy");
				btnNotHappy.Enabled = _flowController.ActionAvailable("unhappy");
			}
			else if (curState == "ID_ERFB_ST_MEASURE")
			{
				btnAbort.Enabled = _flowController.ActionAvailable("close");
			}
		}

    private void FlowController_Finished(object sender, EventArgs e)
    {
      _undoableActionScope.Dispose();

			Close();
    }

    /// <summary>
    /// Detaches the information handlers, closes the undo scope, and reverts the latest undoable
    /// transaction step before resetting the transaction manager. Nothing is undone when CanUndo is
    /// false.
    /// </summary>
    private void FlowController_Canceled(object sender, EventArgs e)
    {
			if (_flowInformation != null)
			{
				_flowInformation.ProgressChanged -= Information_ProgressChanged;
				_flowInformation.InformationListChanged -= Information_InformationListChanged;
			}

			_undoableActionScope.Dispose();

			if (Session.TransactionManager.Data.CanUndo)
			{
				Session.TransactionManager.Data.Undo(1);
				Session.TransactionManager.Data.Reset();
			}

			Close();
    }
    #endregion
    #endregion

  }
} 
