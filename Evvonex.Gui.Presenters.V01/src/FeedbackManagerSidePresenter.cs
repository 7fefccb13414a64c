/*
 * Shows and edits one hearing side's feedback settings (threshold source, feedback canceller
 * on/off, and a safety margin list) for the active slot's feedback data. DoInitialize caches the
 * slots and feedback objects. OnActivate tags the threshold choices, hooks the control events and
 * the feedback NodeChanged event, then refreshes, and OnDeactivate unhooks them again. A user
 * change writes a SelectedItemId into the per-side entry of the feedback data inside an undoable
 * action scope, and data changes flow back to the controls through DoUpdate.
 * _insideBLFacadeEventHandler is true only while DoUpdate runs, so control events raised by a
 * refresh write without opening a new undo scope.
 */
#region

using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views.V01.Types ;
using Evvonex.Vcl.Common;
using Evvonex.Gui.BLFacade;

#endregion

namespace Evvonex.Gui.Presenters.V01
{
	public class FeedbackManagerSidePresenter : BasePresenter, ISideAware
	{
		#region public members

		public ILabel lablThreshold;

		public ISelectOne sel1Threshold;

		public IBool boolPredicted;

		public IBool boolMeasured;

		public IBool boolAfcEffect;

		public ILabel lablFeedbackRisk;

		public ISelectOne sel1FeedbackRisk;

		#endregion

		#region DoInitialize

		protected override void DoInitialize()
		{
			base.DoInitialize();

			// Both references are taken once here; OnActivate subscribes to _feedback, so
			// initialization has to happen before activation.
			_slots = Session.Fitting.Slots;
			// The active pseudo-slot's feedback, whose data follows the active slot.
			_feedback = _slots.Active.Feedback;
		}

		#endregion

		#region OnActivate and OnDeactivate

		protected override void OnActivate()
		{
			base.OnActivate();

			// sel1Threshold Tags:
			sel1Threshold.Items[1].Tag = ThresholdSourceState.Predicted;
			// Index 0 maps to Measured and index 1 to Predicted; Sel1Threshold_SelectionChanged
			// reads the chosen item's tag to decide which state name to store.
			sel1Threshold.Items[0].Tag = ThresholdSourceState.Measured;

			// User Events:
			sel1Threshold.SelectionChanged += Sel1Threshold_SelectionChanged;
			boolAfcEffect.SelectionChanged += BoolAfcEffect_SelectionChanged;
			sel1FeedbackRisk.SelectionChanged += Sel1SafetyMargin_SelectionChanged;


			// Data Events:
			_feedback.NodeChanged += Feedback_NodeChanged;

			// Refreshing after the subscriptions makes the controls show the current data as soon
			// as the panel is active.
			DoUpdate();
		}

		/// <summary>
		/// Unhooks the same handlers that OnActivate attached, in reverse order, before the base
		/// deactivation.
		/// </summary>
		protected override void OnDeactivate()
		{
			// Data Events:
			_feedback.NodeChanged -= Feedback_NodeChanged;


			// User Events:
			sel1FeedbackRisk.SelectionChanged -= Sel1SafetyMargin_SelectionChanged;
			boolAfcEffect.SelectionChanged -= BoolAfcEffect_SelectionChanged;
			sel1Threshold.SelectionChanged -= Sel1Threshold_SelectionChanged;

			base.OnDeactivate();
		}

		#endregion

		#region ISideAware

		public Side Side { get; set; }

		#endregion

		#region CallBack Handlers

		private void Feedback_NodeChanged(object sender, EventArgs e)
		{
			DoUpdate();
		}

		#endregion

		#region Event Handlers

		private void BoolAfcEffect_SelectionChanged(object sender, EventArgs e)
		{
			// During a refresh the expression yields null, and using on null is legal and disposes
			// nothing, so the write is made without being recorded as a separate undoable action.
			using (_insideBLFacadeEventHandler ?
				null : Context.ActionManager.GetUndoableActionScope(UpdateHelper.GetUndoActionToken(Tokens.UNDO_AFC, Session, Side)))
			{
				// The stored id is the enum member's name, for example "Enabled" when the toggle
				// is selected.
				_feedback.Data.FeedbackCancelers[Side].SelectedItemId = boolAfcEffect.Selected ? 
					FeedbackCancelerState.Enabled.ToString() : FeedbackCancelerState.Disabled.ToString();
			}
		}

		private void Sel1Threshold_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ISelectOne s = (ISelectOne)sender;
			// DoUpdate sets the index to -1 when threshold data is missing, and this check avoids
			// reading the tag of a nonexistent item.
			if (s.SelectedIndex == -1)
			{
				return;
			}

			using (_insideBLFacadeEventHandler ?
				null : Context.ActionManager.GetUndoableActionScope(UpdateHelper.GetUndoActionToken(Tokens.UNDO_THRESHOLD_FEEDBACK, Session, Side)))
			{
				// The cast relies on every item having been tagged in OnActivate.
				var state = (ThresholdSourceState)e.Item.Tag;
				_feedback.Data.ThresholdSources[Side].SelectedItemId = state.ToString();
			}
		}
		

		private void Sel1SafetyMargin_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Just for robustness reasons. Should never happen except linking is active and thus this event is fired out of correct sequence.
			if (sel1FeedbackRisk.SelectedIndex == -1)
			{
				return;
			}

			using (_insideBLFacadeEventHandler ?
				null : Context.ActionManager.GetUndoableActionScope(UpdateHelper.GetUndoActionToken(Tokens.LBL_FEEDBACK_SAFETY_MARGIN, Session, Side)))
			{
				// The Id was copied from the matching data item when DoUpdate rebuilt this list.
				_feedback.Data.SafetyMargins[Side].SelectedItemId = sel1FeedbackRisk.SelectedItem.Id;
			}
		}
		#endregion

		#region private

		/// <summary>
		/// Cleared in DoUpdate's finally block, so an exception during a refresh does not leave
		/// handlers writing without undo scopes.
		/// </summary>
		private bool _insideBLFacadeEventHandler;

		private ISlots _slots;
		private IFeedback _feedback;

		private void DoUpdate()
		{
			try
			{
				_insideBLFacadeEventHandler = true;

				// If the active slot does not offer this side, the panel is hidden and no other
				// control is touched; the finally block still clears the flag.
				if (!_slots.Active.AvailableSides.Contains((Sides)Side))
				{
					Hide();
					return;
				}

				// A missing collection or a missing entry for this side disables both threshold
				// controls and deselects them.
				if (_feedback.Data.ThresholdSources == null ||
					_feedback.Data.ThresholdSources[Side] == null)
				{
					lablThreshold.Enabled = false;
					sel1Threshold.SelectedIndex = -1;
					boolPredicted.Enabled = false;
					boolMeasured.Enabled = false;
					boolPredicted.Selected = false;
					boolMeasured.Selected = false;
				}
				else
				{
					// Each control's initial state is set by comparing the stored id with the enum
					// name, so at most one of the two is true.
					boolMeasured.SelectedInitial = _feedback.Data.ThresholdSources[Side].SelectedItemId == ThresholdSourceState.Measured.ToString();
					boolPredicted.SelectedInitial = _feedback.Data.ThresholdSources[Side].SelectedItemId == ThresholdSourceState.Predicted.ToString();

					if (_feedback.Data.ThresholdSources[Side].IsEnabled)
					{
						lablThreshold.Enabled = true;

						// The Measured control follows data item 1 and the Predicted control
						// follows data item 0.
						boolMeasured.Enabled = _feedback.Data.ThresholdSources[Side].Items[1].IsEnabled;
						boolPredicted.Enabled = _feedback.Data.ThresholdSources[Side].Items[0].IsEnabled;
					}
					else
					{
						lablThreshold.Enabled = false;
						boolMeasured.Enabled = false;
						boolPredicted.Enabled = false;
					}
				}


				// The canceller toggle is usable only when the side entry exists and is enabled;
				// otherwise it is disabled and shown off.
				if (_feedback.Data.FeedbackCancelers != null &&
					_feedback.Data.FeedbackCancelers[Side] != null &&
					_feedback.Data.FeedbackCancelers[Side].IsEnabled)
				{
					boolAfcEffect.Enabled = true;
					boolAfcEffect.SelectedInitial = _feedback.Data.FeedbackCancelers[Side].SelectedItemId == FeedbackCancelerState.Enabled.ToString();
				}
				else
				{
					boolAfcEffect.Enabled = false;
					boolAfcEffect.SelectedInitial = false;
				}

				// AfcInfo is pushed whenever the entry exists, even if it is disabled; without an
				// entry the view keeps its previous info.
				if (_feedback.Data.FeedbackCancelers != null &&
					_feedback.Data.FeedbackCancelers[Side] != null)
				{
					((IFeedbackManagerSideView)base.View).AfcInfo = _feedback.Data.FeedbackCancelers[Side].Info;
				}

				// With no margin data for the side, the label and list are hidden. With data that
				// is disabled, they stay visible but greyed and the list has no selection.
				if (_feedback.Data.SafetyMargins != null &&
					_feedback.Data.SafetyMargins[Side] != null)
				{
					lablFeedbackRisk.Visible = true;
					sel1FeedbackRisk.Visible = true;

					if (_feedback.Data.SafetyMargins[Side].IsEnabled)
					{
						lablFeedbackRisk.Enabled = true;
						sel1FeedbackRisk.Enabled = true;

						// The list is rebuilt from the data on every refresh, and i is the index
						// of the token just added. For example, items A, B and C with selected id
						// "B" select index 1. If no id matches, the new list has no selection.
						sel1FeedbackRisk.Items.Clear();
						string selectedId = _feedback.Data.SafetyMargins[Side].SelectedItemId;
						int i = 0;

						foreach (IItem item in _feedback.Data.SafetyMargins[Side].Items)
						{
							sel1FeedbackRisk.Items.AddToken(item.Name.Value);
							sel1FeedbackRisk.Items[i].Id = item.Id;
							if (item.Id == selectedId)
							{
								// A SelectionChanged raised here reaches
								// Sel1SafetyMargin_SelectionChanged while the flag is set, so no
								// undo scope is opened.
								sel1FeedbackRisk.SelectedItem = sel1FeedbackRisk.Items[i];
							}
							++i;
						}
					}
					else
					{
						lablFeedbackRisk.Enabled = false;
						sel1FeedbackRisk.Enabled = false;

						sel1FeedbackRisk.SelectedItem = null;
					}
				}
				else
				{
					lablFeedbackRisk.Visible = false;
					sel1FeedbackRisk.Visible = false;
				}
			}
			finally
			{
				_insideBLFacadeEventHandler = false;
			}
		}

		#endregion


	}
}
