/*
 * Drives the easy-fit tuning page, keeping its level bars and step buttons in line with the tuning
 * data of the session's active slot. Initialization configures the view for the session's sides
 * and builds a fixed table of undo labels, one for each step button. Activation subscribes to
 * session, fitting and slot events and to the button clicks, then refreshes the page; deactivation
 * removes the same handlers. Each refresh re-reads the active slot's data, sets values, visibility
 * and enabled states, and stores in each step button's Tag the tuning control it acts on. A click
 * later reads that Tag back, so clicks only work after a refresh.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using ITuningEasyFitSide = Evvonex.Gui.BLFacade.V01.ITuningEasyFitSide;

namespace Evvonex.Gui.Presenters.V01
{
	public class EasyFitTuningPagePresenter : BasePagePresenter
	{
	  /// <summary>
	  /// Trigger and level-bar fields are used as-is by every method here; each must be non-null
	  /// before DoInitialize, because FillUndoTokens uses them as dictionary keys and
	  /// Dictionary.Add throws on a null key.
	  /// </summary>
	  public ITrigger btnVolumeLeftDown;
		public ITrigger btnVolumeRightDown;
		public ITrigger btnVolumeBothDown;
		public ITrigger btnVolumeLeftUp;
		public ITrigger btnVolumeRightUp;
		public ITrigger btnVolumeBothUp;
		public ITrigger btnLoudSoundsDown;
		public ITrigger btnLoudSoundsUp;
		public ITrigger btnSoftSoundsDown;
		public ITrigger btnSoftSoundsUp;
		public ITrigger btnOtherVoicesDown;
		public ITrigger btnOtherVoicesUp;
		public ITrigger btnOwnVoiceDown;
		public ITrigger btnOwnVoiceUp;
		public ITrigger btnSoundBrighter;
		public ITrigger btnSoundFuller;
		public ITrigger btnReduceFeedbackLeft;
		public ITrigger btnReduceFeedbackBoth;
		public ITrigger btnReduceFeedbackRight;
		public IEasyFitLevelBar levVolumeRight;
		public IEasyFitLevelBar levVolumeLeft;
		public IEasyFitLevelBar levLoudSoundsRight;
		public IEasyFitLevelBar levLoudSoundsLeft;
		public IEasyFitLevelBar levSoftSoundsLeft;
		public IEasyFitLevelBar levSoftSoundsRight;

		/// <summary>
		/// Maps each step button to the undo label used when its click changes a value; built once
		/// in FillUndoTokens and only read afterwards.
		/// </summary>
		private Dictionary<ITrigger, Token> UndoTokens;

		protected override void DoInitialize()
		{
			// The view is configured with the session's sides before the undo table is built, and
			// the table reflects the sides as they are at this moment.
			base.DoInitialize();
			((IEasyFitTuningPageView)View).Configure(Session.AvailableSides);
			FillUndoTokens();
		}

		#region Overrides of BasePagePresenter

		protected override void OnActivate()
		{
			base.OnActivate();
			// Every handler attached here is removed in OnDeactivate with a new delegate for the
			// same method and target; delegate equality makes those removals match, but activating
			// twice without deactivating would attach each handler twice.
			Session.NodeChanged += new EventHandler(Session_NodeChanged);
			Session.Fitting.ChildChanged += new EventHandler(Fitting_ChildChanged);
			Session.Fitting.Slots.Data.ActiveSlotChanged += new EventHandler(Data_ActiveSlotChanged);
			btnLoudSoundsUp.Click += new EventHandler(ButtonUp_Click);
			btnLoudSoundsDown.Click += new EventHandler(ButtonDown_Click);
			btnVolumeLeftUp.Click += new EventHandler(ButtonUp_Click);
			btnVolumeRightUp.Click += new EventHandler(ButtonUp_Click);
			btnVolumeBothUp.Click += new EventHandler(ButtonUp_Click);
			btnVolumeBothDown.Click += new EventHandler(ButtonDown_Click);
			btnVolumeLeftDown.Click += new EventHandler(ButtonDown_Click);
			btnVolumeRightDown.Click += new EventHandler(ButtonDown_Click);
			btnSoftSoundsUp.Click += new EventHandler(ButtonUp_Click);
			btnSoftSoundsDown.Click += new EventHandler(ButtonDown_Click);
			btnOwnVoiceUp.Click += new EventHandler(ButtonUp_Click);
			btnOwnVoiceDown.Click += new EventHandler(ButtonDown_Click);
			btnOtherVoicesUp.Click += new EventHandler(ButtonUp_Click);
			btnOtherVoicesDown.Click += new EventHandler(ButtonDown_Click);
			btnSoundBrighter.Click += new EventHandler(ButtonUp_Click);
			btnSoundFuller.Click += new EventHandler(ButtonDown_Click);
			btnReduceFeedbackLeft.Click += new EventHandler(ButtonFeedbackManager_Click);
			btnReduceFeedbackBoth.Click += new EventHandler(ButtonFeedbackManager_Click);
			btnReduceFeedbackRight.Click += new EventHandler(ButtonFeedbackManager_Click);
			// The feedback buttons carry a boxed Sides value in Tag, which
			// ButtonFeedbackManager_Click unboxes; these Tags are never replaced by DoUpdate.
			btnReduceFeedbackLeft.Tag = Sides.Left;
			btnReduceFeedbackBoth.Tag = Sides.Both;
			btnReduceFeedbackRight.Tag = Sides.Right;

			Sides availableSides = Session.AvailableSides;
			// With both sides present the view's own visibility is kept; with one side, only that
			// side's button is shown. For example, a right-only session hides Left and Both and
			// shows Right.
			if (!availableSides.HasBoth)
			{
				btnReduceFeedbackLeft.Visible = Session.AvailableSides.Contains(Sides.Left);
				btnReduceFeedbackBoth.Visible = false;
				btnReduceFeedbackRight.Visible = Session.AvailableSides.Contains(Sides.Right);
			}
			
			// The refresh runs after the handlers and Tags are in place, so the step buttons get
			// their tuning-control Tags before any click can reach a handler.
			DoUpdate();
		}

		/// <summary>
		/// Switching the active slot changes which tuning data the page shows, so the whole page is
		/// rebuilt from the new slot.
		/// </summary>
		private void Data_ActiveSlotChanged(object sender, EventArgs e)
		{
			DoUpdate();
		}

		protected override void OnDeactivate()
		{
			// Removal mirrors OnActivate one to one; a handler added there but not removed here
			// would keep the presenter reacting to events while inactive.
			Session.NodeChanged -= new EventHandler(Session_NodeChanged);
			Session.Fitting.ChildChanged -= new EventHandler(Fitting_ChildChanged);
			Session.Fitting.Slots.Data.ActiveSlotChanged -= new EventHandler(Data_ActiveSlotChanged);
			btnLoudSoundsUp.Click -= new EventHandler(ButtonUp_Click);
			btnLoudSoundsDown.Click -= new EventHandler(ButtonDown_Click);
			btnVolumeLeftUp.Click -= new EventHandler(ButtonUp_Click);
			btnVolumeRightUp.Click -= new EventHandler(ButtonUp_Click);
			btnVolumeBothUp.Click -= new EventHandler(ButtonUp_Click);
			btnVolumeBothDown.Click -= new EventHandler(ButtonDown_Click);
			btnVolumeLeftDown.Click -= new EventHandler(ButtonDown_Click);
			btnVolumeRightDown.Click -= new EventHandler(ButtonDown_Click);
			btnSoftSoundsUp.Click -= new EventHandler(ButtonUp_Click);
			btnSoftSoundsDown.Click -= new EventHandler(ButtonDown_Click);
			btnOwnVoiceUp.Click -= new EventHandler(ButtonUp_Click);
			btnOwnVoiceDown.Click -= new EventHandler(ButtonDown_Click);
			btnOtherVoicesUp.Click -= new EventHandler(ButtonUp_Click);
			btnOtherVoicesDown.Click -= new EventHandler(ButtonDown_Click);
			btnSoundBrighter.Click -= new EventHandler(ButtonUp_Click);
			btnSoundFuller.Click -= new EventHandler(ButtonDown_Click);
			btnReduceFeedbackLeft.Click -= new EventHandler(ButtonFeedbackManager_Click);
			btnReduceFeedbackBoth.Click -= new EventHandler(ButtonFeedbackManager_Click);
			btnReduceFeedbackRight.Click -= new EventHandler(ButtonFeedbackManager_Click);
			base.OnDeactivate();
		}

		protected override void DoDisposeManagedResources()
		{
			base.DoDisposeManagedResources();
		}

		#endregion

		#region Private

		/// <summary>
		/// Rebuilds the page from the active slot. The per-side bars and per-side volume buttons
		/// read each ear's data separately, while the shared buttons read a single object covering
		/// all of the slot's available sides.
		/// </summary>
		private void DoUpdate()
		{
			// Indexing TuningEasyFit with the whole set of available sides gives the combined
			// tuning object that drives the shared buttons; indexing with Sides.Left or
			// Sides.Right gives one ear's object.
			var side = Session.Fitting.Slots.Active.TuningEasyFit[Session.Fitting.Slots.Active.AvailableSides];
      var sides = Session.Fitting.Slots.Active.TuningEasyFit;
			// Values and enabled states for the left controls are read only when the slot has a
			// left side; otherwise the bars keep their last values but are hidden just below.
			if (Session.Fitting.Slots.Active.AvailableSides.Contains(Sides.Left))
			{
			  levLoudSoundsLeft.Value = sides[Sides.Left].LoudSounds.Data.Level;
			  levVolumeLeft.Value = sides[Sides.Left].Volume.Data.Level;
			  levSoftSoundsLeft.Value = sides[Sides.Left].SoftSounds.Data.Level;
			  levLoudSoundsLeft.Target = sides[Sides.Left].LoudSounds.Data.Target;
			  levVolumeLeft.Target = sides[Sides.Left].Volume.Data.Target;
			  levSoftSoundsLeft.Target = sides[Sides.Left].SoftSounds.Data.Target;
			  btnVolumeLeftUp.Enabled = sides[Sides.Left].Volume.Data.CanIncrease;
			  btnVolumeLeftDown.Enabled = sides[Sides.Left].Volume.Data.CanDecrease;
			}
			levLoudSoundsLeft.Visible = Session.Fitting.Slots.Active.AvailableSides.Contains(Sides.Left);
			levVolumeLeft.Visible = Session.Fitting.Slots.Active.AvailableSides.Contains(Sides.Left);
			levSoftSoundsLeft.Visible = Session.Fitting.Slots.Active.AvailableSides.Contains(Sides.Left);
			// The per-ear volume buttons are shown only when both sides are present; with one
			// side, the "both" volume buttons cover that single side.
			btnVolumeLeftUp.Visible = Session.Fitting.Slots.Active.AvailableSides.HasBoth;
			btnVolumeLeftDown.Visible = Session.Fitting.Slots.Active.AvailableSides.HasBoth;
			if (Session.Fitting.Slots.Active.AvailableSides.Contains(Sides.Right))
			{
			  levLoudSoundsRight.Value = sides[Sides.Right].LoudSounds.Data.Level;
			  levVolumeRight.Value = sides[Sides.Right].Volume.Data.Level;
			  levSoftSoundsRight.Value = sides[Sides.Right].SoftSounds.Data.Level;
			  levLoudSoundsRight.Target = sides[Sides.Right].LoudSounds.Data.Target;
			  levVolumeRight.Target = sides[Sides.Right].Volume.Data.Target;
			  levSoftSoundsRight.Target = sides[Sides.Right].SoftSounds.Data.Target;
			  btnVolumeRightUp.Enabled = sides[Sides.Right].Volume.Data.CanIncrease;
			  btnVolumeRightDown.Enabled = sides[Sides.Right].Volume.Data.CanDecrease;
			}
			levLoudSoundsRight.Visible = Session.Fitting.Slots.Active.AvailableSides.Contains(Sides.Right);
			levVolumeRight.Visible = Session.Fitting.Slots.Active.AvailableSides.Contains(Sides.Right);
			levSoftSoundsRight.Visible = Session.Fitting.Slots.Active.AvailableSides.Contains(Sides.Right);
			btnVolumeRightUp.Visible = Session.Fitting.Slots.Active.AvailableSides.HasBoth;
			btnVolumeRightDown.Visible = Session.Fitting.Slots.Active.AvailableSides.HasBoth;

			#region Update buttons enabled property

			// Shared buttons follow the combined object's limits, so for example btnLoudSoundsUp
			// is disabled as soon as its CanIncrease is false.
			btnLoudSoundsUp.Enabled = side.LoudSounds.Data.CanIncrease;
			btnLoudSoundsDown.Enabled = side.LoudSounds.Data.CanDecrease;
			btnVolumeBothUp.Enabled = side.Volume.Data.CanIncrease;
			btnVolumeBothDown.Enabled = side.Volume.Data.CanDecrease;	
			btnSoftSoundsUp.Enabled = side.SoftSounds.Data.CanIncrease;
			btnSoftSoundsDown.Enabled = side.SoftSounds.Data.CanDecrease;			
			btnOwnVoiceUp.Enabled = side.OwnVoice.Data.CanIncrease;
			btnOwnVoiceDown.Enabled = side.OwnVoice.Data.CanDecrease;
			btnOtherVoicesUp.Enabled = side.OtherVoices.Data.CanIncrease;
			btnOtherVoicesDown.Enabled = side.OtherVoices.Data.CanDecrease;	
			btnSoundBrighter.Enabled = side.Sound.Data.CanIncrease;
			btnSoundFuller.Enabled = side.Sound.Data.CanDecrease; 

			#endregion



			// Same lookup as side above, evaluated again; its properties become the Tags that the
			// click handlers act on.
			var currentFittingSides = Session.Fitting.Slots.Active.TuningEasyFit[Session.Fitting.Slots.Active.AvailableSides];

			#region Set button-tags
			btnLoudSoundsUp.Tag = currentFittingSides.LoudSounds;
			btnLoudSoundsDown.Tag = currentFittingSides.LoudSounds;
			// Per-ear volume buttons are tagged with the matching ear's Volume control, so a click
			// changes only that ear, unlike the "both" buttons tagged with the combined Volume.
			btnVolumeLeftUp.Tag = sides[Sides.Left].Volume;
			btnVolumeRightUp.Tag = sides[Sides.Right].Volume;
			btnVolumeBothUp.Tag = currentFittingSides.Volume;
			btnVolumeBothDown.Tag = currentFittingSides.Volume;
			btnVolumeLeftDown.Tag = sides[Sides.Left].Volume;
			btnVolumeRightDown.Tag = sides[Sides.Right].Volume;
			btnSoftSoundsUp.Tag = currentFittingSides.SoftSounds;
			btnSoftSoundsDown.Tag = currentFittingSides.SoftSounds;
			btnOwnVoiceUp.Tag = currentFittingSides.OwnVoice;
			btnOwnVoiceDown.Tag = currentFittingSides.OwnVoice;
			btnOtherVoicesUp.Tag = currentFittingSides.OtherVoices;
			btnOtherVoicesDown.Tag = currentFittingSides.OtherVoices;
			btnSoundBrighter.Tag = currentFittingSides.Sound;
			btnSoundFuller.Tag = currentFittingSides.Sound;
			#endregion

			// Feedback buttons are enabled only when the session has both sides; each follows
			// whether the active slot's data has that side. In a one-sided session their enabled
			// state is left as it was and only the visibility set in OnActivate applies.
			if (Session.AvailableSides.HasBoth)
			{
				Sides availableSides = Session.Fitting.Slots.Active.Data.AvailableSides;
				btnReduceFeedbackRight.Enabled = availableSides.HasRight;
				btnReduceFeedbackBoth.Enabled = availableSides.HasBoth;
				btnReduceFeedbackLeft.Enabled = availableSides.HasLeft;
			}
		}

		private void Fitting_ChildChanged(object sender, EventArgs e)
		{
			DoUpdate();
		}

		private void Session_NodeChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Returns the button's label from the undo table, or default(Token) when the trigger has
		/// no entry.
		/// </summary>
		private Token GetUndoToken(ITrigger trigger)
		{
			if (UndoTokens.ContainsKey(trigger))
			{
				return UndoTokens[trigger];
			}
			return default(Token);
		}

		/// <summary>
		/// Returns the session's sides for any trigger, except that the four per-ear volume buttons
		/// map to their own ear, e.g. btnVolumeRightUp gives Sides.Right even when both sides are
		/// available.
		/// </summary>
		private Sides GetCurrentSides(ITrigger trigger)
		{
			var currentSides = Session.AvailableSides;
			var clickedButtonSide = trigger.Tag;

			if (trigger == btnVolumeLeftDown || trigger == btnVolumeLeftUp)
			{
				currentSides = Sides.Left;
			}
			if (trigger == btnVolumeRightDown || trigger == btnVolumeRightUp)
			{
				currentSides = Sides.Right;
			}

			return currentSides;
		}

		/// <summary>
		/// Shared handler for every "up" button, including btnSoundBrighter; the control to change
		/// comes from the Tag set in DoUpdate, and a sender whose Tag is not an ITuningControl does
		/// nothing.
		/// </summary>
		private void ButtonUp_Click(object sender, EventArgs e)
		{
			var tuningControl = (sender as ITrigger).Tag as ITuningControl;

			if (tuningControl != null)
			{
				var trigger = sender as ITrigger;
				Token undoToken = GetUndoToken(trigger);
			  // The increase runs inside an undoable action scope labelled with the button's undo
			  // token; disposing the scope at the end of the using block ends the undoable action.
			  using (((VclContext)Context).ActionManager.GetUndoableActionScope(undoToken, 750))
			  {
			    tuningControl.Data.Increase();
			  }
			}
		}

		/// <summary>
		/// Mirror of ButtonUp_Click for every "down" button, including btnSoundFuller, calling
		/// Decrease instead of Increase.
		/// </summary>
		private void ButtonDown_Click(object sender, EventArgs e)
		{
			var tuningControl = (sender as ITrigger).Tag as ITuningControl;

			if (tuningControl != null)
			{
				var trigger = sender as ITrigger;
				Token undoToken = GetUndoToken(trigger);
			  using (((VclContext)Context).ActionManager.GetUndoableActionScope(undoToken, 750))
			  {
			    tuningControl.Data.Decrease();
			  }
			}
		}

		private void ButtonFeedbackManager_Click(object sender, EventArgs e)
		{
			// Creates the feedback dialog presenter with this page as the second argument,
			// configures it with the clicked button's Sides, then initializes and shows it; the
			// using block disposes it once Show returns.
			using (var presenter = PresenterProvider.CreatePresenter<EasyFitFeedbackManagerDialogPresenter>("EasyFitFeedbackManagerDialogPresenter", this))
			{
				// Unboxing the Tag requires the Sides value set in OnActivate; any other Tag would
				// make this cast throw.
				presenter.Configure((Sides)(sender as ITrigger).Tag);
				presenter.Initialize();
				presenter.Show();
			}
		}

		#region Action UNDO

    /// <summary>
    /// Chooses the side part of an undo label from the session's sides, checked in this order:
    /// both, then left, then right. A right-only session yields UNDO_RIGHT, and a session with none
    /// of the three falls back to UNDO_BOTH.
    /// </summary>
    private Token GetUndoSideToken()
    {
      if (Session.AvailableSides.HasBoth)
      {
        return Tokens.UNDO_BOTH;
      }
      else if (Session.AvailableSides.HasLeft)
      {
        return Tokens.UNDO_LEFT;
      }
      else if (Session.AvailableSides.HasRight)
      {
        return Tokens.UNDO_RIGHT;
      }
      else
      {
        return Tokens.UNDO_BOTH;
      }
    }

    /// <summary>
    /// Each label is a Token built from the "{0} {1}" format, with the action first and the side
    /// second. Per-ear volume buttons always get a fixed left or right suffix; all other buttons
    /// get GetUndoSideToken's result, computed once here, so later changes to the session's sides
    /// do not change these labels.
    /// </summary>
    private void FillUndoTokens()
    {
      UndoTokens = new Dictionary<ITrigger, Token>();
      UndoTokens.Add(btnVolumeLeftDown, new Token("{0} {1}", 
                                                  Tokens.UNDO_EASY_OVERALL_VOLUME_DOWN,
                                                  Tokens.UNDO_LEFT));
      UndoTokens.Add(btnVolumeRightDown, new Token("{0} {1}",
                                                   Tokens.UNDO_EASY_OVERALL_VOLUME_DOWN,
                                                   Tokens.UNDO_RIGHT));
      UndoTokens.Add(btnVolumeBothDown, new Token("{0} {1}",
                                                  Tokens.UNDO_EASY_OVERALL_VOLUME_DOWN,
                                                  GetUndoSideToken()));
      UndoTokens.Add(btnVolumeLeftUp, new Token("{0} {1}",
                                                Tokens.UNDO_EASY_OVERALL_VOLUME_UP,
                                                Tokens.UNDO_LEFT));
      UndoTokens.Add(btnVolumeRightUp, new Token("{0} {1}",
                                                 Tokens.UNDO_EASY_OVERALL_VOLUME_UP,
                                                 Tokens.UNDO_RIGHT));
      UndoTokens.Add(btnVolumeBothUp, new Token("{0} {1}",
                                                Tokens.UNDO_EASY_OVERALL_VOLUME_UP,
                                                GetUndoSideToken()));
      UndoTokens.Add(btnLoudSoundsDown, new Token("{0} {1}",
                                                  Tokens.UNDO_EASY_LOUD_SOUNDS_DOWN,
                                                  GetUndoSideToken()));
      UndoTokens.Add(btnLoudSoundsUp, new Token("{0} {1}",
                                                Tokens.UNDO_EASY_LOUD_SOUNDS_UP,
                                                GetUndoSideToken()));
      UndoTokens.Add(btnSoftSoundsDown, new Token("{0} {1}",
                                                  Tokens.UNDO_EASY_SOFT_SOUNDS_DOWN,
                                                  GetUndoSideToken()));
      UndoTokens.Add(btnSoftSoundsUp, new Token("{0} {1}",
                                                Tokens.UNDO_EASY_SOFT_SOUNDS_UP,
                                                GetUndoSideToken()));
      // The down/up buttons for other voices and own voice get "clearer" and "fuller" labels, not
      // "down" and "up".
      UndoTokens.Add(btnOtherVoicesDown, new Token("{0} {1}",
                                                   Tokens.UNDO_EASY_OTHER_VOICES_CLEARER,
                                                   GetUndoSideToken()));
      UndoTokens.Add(btnOtherVoicesUp, new Token("{0} {1}",
                                                 Tokens.UNDO_EASY_OTHER_VOICES_FULLER,
                                                 GetUndoSideToken()));
      UndoTokens.Add(btnOwnVoiceDown, new Token("{0} {1}",
                                                Tokens.UNDO_EASY_OWN_VOICE_CLEARER,
                                                GetUndoSideToken()));
      UndoTokens.Add(btnOwnVoiceUp, new Token("{0} {1}",
                                              Tokens.UNDO_EASY_OWN_VOICE_FULLER,
                                              GetUndoSideToken()));
      UndoTokens.Add(btnSoundBrighter, new Token("{0} {1}",
                                              Tokens.UNDO_EASY_SOUND_BRIGHTER,
                                              GetUndoSideToken()));
      UndoTokens.Add(btnSoundFuller, new Token("{0} {1}",
                                              Tokens.UNDO_EASY_SOUND_FULLER,
                                              GetUndoSideToken()));
    } 
    #endregion
    #endregion
	}
}
