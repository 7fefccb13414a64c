/*
 * Drives a modal, state-driven wizard dialog that shows three kinds of response graph per ear
 * side, plus per-side information bands. DoInitialize creates and configures one graph presenter
 * of each kind for each available side, calls the view's Configure, then initializes the graphs
 * and builds the info-band controls. The flow controller, taken from the session's RemFit data,
 * reports state changes. DoConfigureFlowPagePresenter maps each state string to a page presenter
 * id and a wizard state. It calls TearDown first, so the state information and the per-side
 * information are fetched again lazily for the new state.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.AudioGraph.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Gui.Views;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.Common.Dynamic;
using IBand = Evvonex.Gui.Common.IBand;

namespace Evvonex.Gui.Presenters.V01
{
	public class RemFitDialogPresenter : BaseModalFlowControlStatePresenter
	{
		/// <summary>
		/// Per-kind lookups keyed by side, filled in DoInitialize for each available side, so that
		/// y-axis equalization and response-type updates can iterate over Session.AvailableSides.
		/// </summary>
		private readonly Dictionary<Side, RemFitGraphPresenter> _reugGraphs = new Dictionary<Side, RemFitGraphPresenter>();
		private readonly Dictionary<Side, RemFitGraphPresenter> _reagGraphs = new Dictionary<Side, RemFitGraphPresenter>();
		private readonly Dictionary<Side, RemFitGraphPresenter> _remFitApplyGraphs = new Dictionary<Side, RemFitGraphPresenter>();

		//Right/Left
		public RemFitGraphPresenter reugGraphRight;
		/// <summary>
		/// Each graph presenter is created with a string id equal to its field name; a side's
		/// fields stay null when that side is not available.
		/// </summary>
		public RemFitGraphPresenter reugGraphLeft;
		public RemFitGraphPresenter reagGraphRight;
		public RemFitGraphPresenter reagGraphLeft;
		public RemFitGraphPresenter remFitApplyGraphRight;
		public RemFitGraphPresenter remFitApplyGraphLeft;
		public IPicture pbxIcon;
		public ILabel lblError;

		private Sides _sides;
		private IRemFitFlowInformation _stateInformation;
		private StateSideInformationsHolder _stateSideInformations;

		internal IRemFitFlowController FlowController
		{
			get { return (IRemFitFlowController) base.FlowController; }
		}

		/// <summary>
		/// Lazily fetched and subscribed on first use. TearDown unsubscribes and disposes it, so
		/// the next access fetches information for the current state.
		/// </summary>
		internal IRemFitFlowInformation StateInformation
		{
			get
			{
				if (_stateInformation == null)
				{
					_stateInformation = FlowController.GetDisposableStateInformation();
					_stateInformation.Changed += StateInformation_Changed;
				}
				return _stateInformation;
			}
		}

		protected override void DoInitialize()
		{
			base.DoInitialize();

			using (var log = Log.GetIndenter("DoInitialize()"))
			{
				// The null check keeps a repeated DoInitialize from creating a second set of
				// presenters for this side.
				if (Session.AvailableSides.Contains(Side.Left) && reugGraphLeft == null)
				{
					reugGraphLeft = PresenterProvider.CreatePresenter<RemFitGraphPresenter>(this, "reugGraphLeft");
					reugGraphLeft.audioGraph.GraphType = GraphType.ResponseGraphWholeNumber;

					// Binds the presenter to its side, to the matching graph data in the session,
					// and to the OkRemFit display state.
					reugGraphLeft.Configure(Side.Left, Session.RemFit[Side.Left].ReugGraph, DisplayState.OkRemFit);
					_reugGraphs[Side.Left] = reugGraphLeft;

					reagGraphLeft = PresenterProvider.CreatePresenter<RemFitGraphPresenter>(this, "reagGraphLeft");
					reagGraphLeft.audioGraph.GraphType = GraphType.ResponseGraphWholeNumber;

					reagGraphLeft.Configure(Side.Left, Session.RemFit[Side.Left].ReagGraph, DisplayState.OkRemFit);
					_reagGraphs[Side.Left] = reagGraphLeft;

					remFitApplyGraphLeft = PresenterProvider.CreatePresenter<RemFitGraphPresenter>(this, "remFitApplyGraphLeft");
					remFitApplyGraphLeft.audioGraph.GraphType = GraphType.ResponseGraphWholeNumber;

					remFitApplyGraphLeft.Configure(Side.Left, Session.RemFit[Side.Left].RemFitApplyGraph, DisplayState.OkRemFit);
					_remFitApplyGraphs[Side.Left] = remFitApplyGraphLeft;
				}

				if (Session.AvailableSides.Contains(Side.Right) && reugGraphRight == null)
				{
					reugGraphRight = PresenterProvider.CreatePresenter<RemFitGraphPresenter>(this, "reugGraphRight");
					reugGraphRight.audioGraph.GraphType = GraphType.ResponseGraphWholeNumber;

					reugGraphRight.Configure(Side.Right, Session.RemFit[Side.Right].ReugGraph, DisplayState.OkRemFit);
					_reugGraphs[Side.Right] = reugGraphRight;

					reagGraphRight = PresenterProvider.CreatePresenter<RemFitGraphPresenter>(this, "reagGraphRight");
					reagGraphRight.audioGraph.GraphType = GraphType.ResponseGraphWholeNumber;

					reagGraphRight.Configure(Side.Right, Session.RemFit[Side.Right].ReagGraph, DisplayState.OkRemFit);
					_reagGraphs[Side.Right] = reagGraphRight;

					remFitApplyGraphRight = PresenterProvider.CreatePresenter<RemFitGraphPresenter>(this, "remFitApplyGraphRight");
					remFitApplyGraphRight.audioGraph.GraphType = GraphType.ResponseGraphWholeNumber;

					remFitApplyGraphRight.Configure(Side.Right, Session.RemFit[Side.Right].RemFitApplyGraph, DisplayState.OkRemFit);
					_remFitApplyGraphs[Side.Right] = remFitApplyGraphRight;
				}

				((IRemFitDialogView) View).Configure();

				// Graphs are initialized only after the view is configured; testing only the REUG
				// field is enough because all three presenters of a side are created together.
				if (reugGraphLeft != null)
				{
					reugGraphLeft.Initialize();
					reagGraphLeft.Initialize();
					remFitApplyGraphLeft.Initialize();
				}
				if (reugGraphRight != null)
				{
					reugGraphRight.Initialize();
					reagGraphRight.Initialize();
					remFitApplyGraphRight.Initialize();
				}

				foreach (var side in Session.AvailableSides)
				{
					// This side information is only used to build the initial controls and is
					// disposed right away. It is separate from the cached holder that later
					// refreshes them.
					var stateSideInformation = FlowController.GetDisposableStateSideInformation(side);
					try
					{
						// The key is built from the side, for example "InfoBands" + Side.Left
						// gives "InfoBandsLeft", the same key that RefreshDynamicControls uses
						// later.
						CreateDynamicControls("InfoBands" + side, stateSideInformation.InformationList, "AllFamilies", "RemFitDialog");
					}
					finally
					{
						stateSideInformation.SafeDispose();
					}
				}
			}
		}

		protected override void OnActivate()
		{
			base.OnActivate();

			// On each activation, aligns the y-axis scale across the available sides, separately
			// for each graph kind.
			ResponseGraphPresenter.SetYAxisScaleEqual(Session.AvailableSides, _reugGraphs);
			ResponseGraphPresenter.SetYAxisScaleEqual(Session.AvailableSides, _reagGraphs);
			ResponseGraphPresenter.SetYAxisScaleEqual(Session.AvailableSides, _remFitApplyGraphs);
		}

		protected void TearDown()
		{
			// Unsubscribes before disposing, so the disposed information no longer calls
			// StateInformation_Changed.
			if (_stateInformation != null)
			{
				_stateInformation.Changed -= StateInformation_Changed;
			}
			DisposeSafely(ref _stateInformation);
			DisposeSafely(ref _stateSideInformations);
		}

		protected override void DoDisposeManagedResources()
		{
			// Graph presenters are released first, then the state caches through TearDown, then
			// the base resources.
			DisposeSafely(ref reugGraphLeft);
			DisposeSafely(ref reugGraphRight);
			DisposeSafely(ref reagGraphLeft);
			DisposeSafely(ref reagGraphRight);
			DisposeSafely(ref remFitApplyGraphLeft);
			DisposeSafely(ref remFitApplyGraphRight);
			TearDown();
			base.DoDisposeManagedResources();
		}

		public override bool IsModalDialog(IViewContainer viewContainer)
		{
			return true;
		}

		/// <summary>
		/// Only the REAG and apply graphs follow the response type; the REUG graphs are left
		/// unchanged. The axes are equalized after every side has been updated.
		/// </summary>
		public void SetResponseType(ResponseType responseType)
		{
			foreach (var side in Session.AvailableSides)
			{
				_reagGraphs[side].UpdateOnResponseType(responseType);
				_remFitApplyGraphs[side].UpdateOnResponseType(responseType);
			}
			ResponseGraphPresenter.SetYAxisScaleEqual(Session.AvailableSides, _reagGraphs);
			ResponseGraphPresenter.SetYAxisScaleEqual(Session.AvailableSides, _remFitApplyGraphs);
		}

		public Sides Sides
		{
			set { _sides = value; }
		}

		/// <summary>
		/// Assumes every band is an ISingleGroupBand; any other band type makes the cast throw.
		/// </summary>
		protected override Evvonex.Gui.Common.Dynamic.Group GetGroupTemplate(object bandSetKey, string hiFamilyName, string pageName, IBand blBand)
		{
			return CreateGroupTemplateFromBLGroup(((ISingleGroupBand) blBand).Group, false, "ILabel", "Label", "");
		}

		protected override Band CreateBand(IBand blBand, Evvonex.Vcl.Common.Dynamic.Group group, object bandSetKey)
		{
			// Bands of any other type get no control (null).
			if (blBand is ISingleGroupBand)
			{
				return new SingleColumnBand((ISingleGroupBand) blBand, group);
			}
			return null;
		}

		protected override void DoConfigureFlowPagePresenter(string state, ref string pagePresenterId, ref string stateInfoPresenterId, ref string dynamicPageName)
		{
			var data = Session.RemFit.Data;
			dynamicPageName = "RemFit";
			// Drops the cached information of the previous state before the title is read from
			// StateInformation below.
			TearDown();

			View.TitleToken = StateInformation.Title;
			StateId = state;

			// Icon and error label are hidden by default and shown again only in the ErrorRemFit
			// state.
			pbxIcon.Visible = false;
			lblError.Visible = false;

			switch (state)
			{
				// Each measuring step shares page 1 with its prompt state. The REUG and REAG steps
				// also set the input signal type shown on their graphs.
				case ("StTubeCalibration.Calibrate"):
				case ("StTubeCalibration.Calibrating"):
					pagePresenterId = "RemFit1PagePresenter";
					((IRemFitDialogView) View).WizardState = WizardState.StTubeCalibration;
					break;
				case ("StReug.Measure"):
				case ("StReug.Measuring"):
					pagePresenterId = "RemFit1PagePresenter";
					((IRemFitDialogView) View).WizardState = WizardState.StReug;
					foreach (var reugGraph in _reugGraphs.Values)
					{
						reugGraph.InputSignalTypeToken = data.InputSignalTypeReug;
					}
					break;
				case ("StReag.Measure"):
				case ("StReag.Measuring"):
					pagePresenterId = "RemFit1PagePresenter";
					((IRemFitDialogView) View).WizardState = WizardState.StReag;
					foreach (var reagGraph in _reagGraphs.Values)
					{
						reagGraph.InputSignalTypeToken = data.InputSignalTypeReag;
					}
					break;
				case ("StMain.ErrorRemFit"):
					pagePresenterId = "RemFit1PagePresenter";
					((IRemFitDialogView) View).WizardState = WizardState.None;
					var infoList = StateInformation.InformationList;
					// Builds the error text from the information names, for example one item gives
					// "A", two give "A B", and three give "A", then "B" and "C" on indented new
					// lines.
					switch (infoList.Count)
					{
						case 1:
							{
								lblError.Token = infoList[0].Name;
								break;
							}
						case 2:
							{
								lblError.Token = new Token("{0} {1}", infoList[0].Name, infoList[1].Name);
								break;
							}
						default:
							{
								lblError.Token = infoList[0].Name;
								for (int i = 1; i < infoList.Count; i++)
								{
									lblError.Token = new Token("{0}\n    {1}", lblError.Token, infoList[i].Name);
								}
							}
							break;
					}
					lblError.Visible = true;
					pbxIcon.Visible = true;
					break;
				// The apply states clear both info bands, whichever sides are available, and
				// return early, so UpdateSideInformations is not run.
				case ("StApply"):
				case ("StApplyRemFit"):
					pagePresenterId = "RemFit2PagePresenter";
					((IRemFitDialogView) View).WizardState = WizardState.StApply;
					RefreshDynamicControls("InfoBandsLeft", new List<ISingleGroupBand>());
					RefreshDynamicControls("InfoBandsRight", new List<ISingleGroupBand>());
					foreach (var remFitApplyGraph in _remFitApplyGraphs.Values)
					{
						remFitApplyGraph.InputSignalTypeToken = data.InputSignalTypeReag;
					}
					return;
				// The error states switch to page 2 but leave the wizard state as it was.
				case ("StError"):
				case ("StErrorRemFit"):
					pagePresenterId = "RemFit2PagePresenter";
					RefreshDynamicControls("InfoBandsLeft", new List<ISingleGroupBand>());
					RefreshDynamicControls("InfoBandsRight", new List<ISingleGroupBand>());
					return;
			}

			// Reached for the calibration, REUG, REAG and ErrorRemFit states, and for any
			// unmatched state, which keeps the incoming pagePresenterId.
			UpdateSideInformations();
		}

		protected override IFlowController GetFlowController(ISession session)
		{
			return session.RemFit.Data.GetFlowController();
		}

		protected override FlowControlPagePresenter DoCreateFlowPagePresenter(string state, Presenter owner)
		{
			return base.DoCreateFlowPagePresenter(state, owner);
		}

		protected override void DoApply()
		{
			// Only the "StApply" page wraps the base apply in an undoable action scope; otherwise
			// the scope is null, and a using block over null disposes nothing.
			var applyScope = CurrentPage.StateId == "StApply"
			                 	? ((VclContext) Context).ActionManager.GetUndoableActionScope(Tokens.UNDO_FEEDBACK_MEASUREMENT)
			                 	: null;
			using (applyScope)
			{
				base.DoApply();
			}
		}

		/// <summary>
		/// Re-reads each side's cached information and redraws its info bands; it is also run by
		/// the holder's change event.
		/// </summary>
		private void UpdateSideInformations()
		{
			foreach (var side in Session.AvailableSides)
			{
				var stateSideInformation = StateSideInformations[side];
				var infoList = stateSideInformation.InformationList;

				// More than one item flags the dialog as having an error; nothing in this class
				// sets the flag back to false.
				if (infoList.Count > 1)
				{
					((IRemFitDialogView) View).HasError = true;
				}

				RefreshDynamicControls("InfoBands" + side, infoList);
			}
		}

		/// <summary>
		/// Created lazily; a list change on any side refreshes the bands of all available sides.
		/// </summary>
		private StateSideInformationsHolder StateSideInformations
		{
			get
			{
				if (_stateSideInformations == null)
				{
					_stateSideInformations = new StateSideInformationsHolder(FlowController);
					_stateSideInformations.StateSideInformationChanged += (sender, args) => UpdateSideInformations();
				}
				return _stateSideInformations;
			}
		}

		#region Event handlers

		private void StateInformation_Changed(object sender, EventArgs e)
		{
			View.TitleToken = StateInformation.Title;
		}

		#endregion

		/// <summary>
		/// Caches one disposable side information per side, fetched from the flow controller the
		/// first time that side is indexed, and forwards their list changes as one event.
		/// </summary>
		private class StateSideInformationsHolder : IDisposable
		{
			private readonly IRemFitFlowController _flowController;
			private readonly Dictionary<Side, IFlowSideInformation> _stateSideInformations = new Dictionary<Side, IFlowSideInformation>();

			public StateSideInformationsHolder(IRemFitFlowController flowController)
			{
				_flowController = flowController;
			}

			public void Dispose()
			{
				// Unsubscribes before disposing each entry, so a disposed entry cannot raise
				// StateSideInformationChanged.
				foreach (var sideInformation in _stateSideInformations.Values)
				{
					sideInformation.InformationListChanged -= OnInformationListChanged;
					sideInformation.Dispose();
				}
			}

			public IFlowSideInformation this[Side side]
			{
				get
				{
					if (!_stateSideInformations.ContainsKey(side))
					{
						_stateSideInformations[side] = _flowController.GetDisposableStateSideInformation(side);
						_stateSideInformations[side].InformationListChanged += OnInformationListChanged;
					}
					return _stateSideInformations[side];
				}
			}

			public event EventHandler StateSideInformationChanged;

			private void OnInformationListChanged(object sender, EventArgs eventArgs)
			{
				// Raises the event only when a handler is attached, avoiding a null invocation.
				if (StateSideInformationChanged != null)
				{
					StateSideInformationChanged(sender, eventArgs);
				}
			}
		}
	}
}
