using System;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
	/// <summary>
	/// Shows the HI detection flow states information.
	/// </summary>
	public class HIDetectionStateInfoPresenter : FlowStateInfoPresenter
	{
		private ISessionLight _sessionLight;
		
		/// <summary>
		/// Constructs an instance.
		/// </summary>
		public HIDetectionStateInfoPresenter()
		{
			PageName = "Detection";			
		}

		internal void Initialize(Action<IPresenter> showPreviewAction)
		{
			_showPreviewAction = showPreviewAction;
			Initialize();
		}	

		/// <summary>
		/// Initializes the detection to use in <see cref="Session"/>.
		/// </summary>
		protected override void DoInitialize()
		{
			// Before this assignment Session falls back to base.Session, so the cast reads
			// Detection from the full session. Afterwards Session returns the detection session.
			_sessionLight = ((ISession)Session).Detection;
			base.DoInitialize();
		}

		/// <summary>
		/// Creates all controls at once.
		/// </summary>
		protected internal override void CreateControls()
		{
			// Layout flags are set before base.CreateControls builds the controls. Other states
			// leave the flags as they were.
			var stateInfoView = this.View as IFlowStateInfo;
			if (stateInfoView != null)
			{
				switch (((IDetection)Session).Data.FlowController.StateId)
				{
					case "ID_DET_ST_VALIDATESIDEASSIGNMENT":
						stateInfoView.MoveToBottom = true;
						stateInfoView.CenterHorizontally = true;
						break;
					case "ID_DET_ST_TRANSFERRESULT":
						stateInfoView.MoveToBottom = true;
						break;
				}
			}
			base.CreateControls();
		}
		
		/// <summary>
		/// Called when a dynamic control changes its value.
		/// Shows the preview for the details action, otherwise handles the change as usual.
		/// </summary>
		/// <param name="control">The changed control or null</param>
		/// <param name="band">The current band or null</param>
		/// <param name="group">The current group.</param>
		protected override void OnDynamicControlChanged(IControl control, Band band, Group group)
		{
			// The details action opens the preview and skips base handling, so it updates no
			// decision and runs no action. _showPreviewAction must be set through
			// Initialize(Action).
			if (group.Id == "ID_DET_ACTION_DETAILS")
			{
				_showPreviewAction(BasePresenter.MainPresenter);
			}
			else
			{
				base.OnDynamicControlChanged(control, band, group); 
			}
		}

		public Action<IPresenter> _showPreviewAction;

		/// <summary>
		/// Gets the session light instance.
		/// </summary>
		protected ISessionLight Session { get { return _sessionLight ?? base.Session; } }
	}
}
