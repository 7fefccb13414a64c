/*
 * Drives the feedback manager's coupling checkbox and its measure and apply triggers for the
 * right, left and common sides. OnActivate stores the slots and the active slot's feedback,
 * subscribes only the triggers for the sides the session offers, then calls DoUpdate. OnDeactivate
 * removes the same handlers under the same side checks. DoUpdate alone sets visibility and enabled
 * states, and it runs again on every slot node change and after each measurement dialog. Measure
 * triggers open a measurement dialog for their side, and apply triggers minimize feedback inside
 * an undoable action scope keyed by that side.
 */
using System;

using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;

namespace Evvonex.Gui.Presenters.V01
{
  /// <summary> FeedbackManagerControlsPresenter </summary>
  public class FeedbackManagerControlsPresenter : BasePresenter
  {
    #region [  Controls  ]

    /// <summary>
    /// Shown only when the active slot has both sides; its selection is written straight into the
    /// slots data.
    /// </summary>
    public Vcl.Common.IBool boolSidesAreCoupled;
    public Vcl.Common.ITrigger trigRightMeasure;
    public Vcl.Common.ITrigger trigRightApply;
    public Vcl.Common.ITrigger trigLeftMeasure;
    public Vcl.Common.ITrigger trigLeftApply;
    /// <summary>
    /// Common triggers act on Sides.Both and take the place of the per-side pairs while the sides
    /// are coupled.
    /// </summary>
    public Vcl.Common.ITrigger trigCommonMeasure;
    public Vcl.Common.ITrigger trigCommonApply;

    #endregion

    #region [  Members  ]

    private ISlots _slots = null;
    /// <summary>
    /// Set only in OnActivate, so the NodeChanged refresh and the click handlers work on the
    /// feedback captured at activation.
    /// </summary>
    private IFeedback _feedback = null;

    #endregion

    #region [  Protected Methods  ]

    /// <summary>
    ///   Called by BasePresenter when it is activated.</summary>
    protected override void OnActivate()
    {
      base.OnActivate();

      // Must be assigned before DoUpdate runs, because DoUpdate reads _slots.Data straight away.
      _slots = Session.Fitting.Slots;

      _feedback = Session.Fitting.Slots.Active.Feedback;

      // events
      // ------
      _slots.NodeChanged += new EventHandler(this.Slots_NodeChanged);

      // Hidden at first; DoUpdate recomputes this visibility from the active slot in any case.
      this.boolSidesAreCoupled.Visible = false;
      Sides availableSides = Session.AvailableSides;

      // Common controls are wired only when the session offers both sides, and OnDeactivate
      // repeats these exact checks so that each += has a matching -=.
      if (availableSides.Contains(Sides.Both))
      {
        this.boolSidesAreCoupled.Visible = true;
        this.boolSidesAreCoupled.SelectionChanged += new EventHandler(this.BoolSidesAreCoupled_SelectionChanged);
        this.trigCommonMeasure.Click += new EventHandler(TrigCommonMeasure_Click);
        this.trigCommonApply.Click += new EventHandler(TrigCommonApply_Click);
      }
      if (Session.AvailableSides.Contains(Sides.Right))
      {
        this.trigRightMeasure.Click += new EventHandler(this.TrigRightMeasure_Click);
        this.trigRightApply.Click += new EventHandler(this.TrigRightApply_Click);
      }
      if (Session.AvailableSides.Contains(Sides.Left))
      {
        this.trigLeftMeasure.Click += new EventHandler(this.TrigLeftMeasure_Click);
        this.trigLeftApply.Click += new EventHandler(this.TrigLeftApply_Click);
      }

      // initialize the controls
      this.DoUpdate();
    }

    /// <summary>
    ///   Called by BasePresenter when it is deactivated.</summary>
    protected override void OnDeactivate()
    {
      base.OnDeactivate();

      // Removal with a new delegate works because delegates for the same method and target compare
      // equal.
      _slots.NodeChanged -= new EventHandler(this.Slots_NodeChanged);

      if (Session.AvailableSides.Contains(Sides.Both))
      {
        this.boolSidesAreCoupled.SelectionChanged -= new EventHandler(this.BoolSidesAreCoupled_SelectionChanged);
        this.trigCommonMeasure.Click -= new EventHandler(TrigCommonMeasure_Click);
        this.trigCommonApply.Click -= new EventHandler(TrigCommonApply_Click);
      }
      if (Session.AvailableSides.Contains(Sides.Right))
      {
        this.trigRightMeasure.Click -= new EventHandler(this.TrigRightMeasure_Click);
        this.trigRightApply.Click -= new EventHandler(this.TrigRightApply_Click);
      }
      if (Session.AvailableSides.Contains(Sides.Left))
      {
        this.trigLeftMeasure.Click -= new EventHandler(this.TrigLeftMeasure_Click);
        this.trigLeftApply.Click -= new EventHandler(this.TrigLeftApply_Click);
      }
    }

    #endregion

    #region [  Private Methods  ]

    private void Slots_NodeChanged(object sender, EventArgs e)
    {
      this.DoUpdate();
    }

    private void BoolSidesAreCoupled_SelectionChanged(object sender, EventArgs e)
    {
      bool boolSidesAreCoupled = this.boolSidesAreCoupled.Selected;

      _slots.Data.SidesAreCoupled = boolSidesAreCoupled;
    }

    private void TrigRightApply_Click(object sender, EventArgs e)
    {
      // The undo token is built for Sides.Right so the undo entry covers only this side's
      // minimize; the scope closes once MinimizeFeedback returns.
      using (((Vcl.Common.VclContext)this.Context).ActionManager.GetUndoableActionScope(UpdateHelper.GetUndoActionToken(Tokens.UNDO_MINIMIZE_FEEDBACK, Session, Sides.Right)))
      {
        _feedback.Data.MinimizeFeedback(Sides.Right);
      }
    }

    private void TrigRightMeasure_Click(object sender, EventArgs e)
    {
      // Checked again at click time, so no dialog opens when the data does not allow a
      // measurement, whatever the trigger state.
      if (_feedback.Data.CanMeasureFeedback(Sides.Right))
      {
        this.CreateFeedbackMeasurementDialog(Sides.Right);
      }
    }

    private void TrigCommonMeasure_Click(object sender, EventArgs e)
    {
      if (_feedback.Data.CanMeasureFeedback(Sides.Both))
      {
        this.CreateFeedbackMeasurementDialog(Sides.Both);
      }
    }

    private void TrigCommonApply_Click(object sender, EventArgs e)
    {
      using (((Vcl.Common.VclContext)this.Context).ActionManager.GetUndoableActionScope(UpdateHelper.GetUndoActionToken(Tokens.UNDO_MINIMIZE_FEEDBACK, Session, Sides.Both)))
      {
        _feedback.Data.MinimizeFeedback(Sides.Both);
      }
    }

    private void TrigLeftMeasure_Click(object sender, EventArgs e)
    {
      if (_feedback.Data.CanMeasureFeedback(Sides.Left))
      {
        this.CreateFeedbackMeasurementDialog(Sides.Left);
      }
    }

    private void TrigLeftApply_Click(object sender, EventArgs e)
    {
      using (((Vcl.Common.VclContext)this.Context).ActionManager.GetUndoableActionScope(UpdateHelper.GetUndoActionToken(Tokens.UNDO_MINIMIZE_FEEDBACK, Session, Sides.Left)))
      {
        _feedback.Data.MinimizeFeedback(Sides.Left);
      }
    }

    private void DoUpdate()
    {
      this.boolSidesAreCoupled.Selected = _slots.Data.SidesAreCoupled; // update checkbox

      // This session-based value is replaced further down whenever feedback data is present.
      this.boolSidesAreCoupled.Enabled = (Session.AvailableSides.HasBoth);
      this.boolSidesAreCoupled.Visible = (Session.Fitting.Slots.Active.AvailableSides.HasBoth);


      // Coupling counts only when the active slot has both sides; for example, SidesAreCoupled
      // true with only the right side active gives false, so the right pair shows instead of the
      // common pair.
      bool isCoupled = _slots.Data.SidesAreCoupled && Session.Fitting.Slots.Active.AvailableSides.HasBoth;
      Sides activeSide = Session.Fitting.Slots.Active.AvailableSides;

      this.trigCommonMeasure.Visible = isCoupled;
      this.trigCommonApply.Visible = isCoupled;

      // Only one group is visible at a time: the common pair when coupled, otherwise the pair for
      // each side the active slot contains.
      this.trigRightMeasure.Visible = activeSide.Contains(Sides.Right) && !isCoupled;
      this.trigRightApply.Visible = activeSide.Contains(Sides.Right) && !isCoupled;
      this.trigLeftMeasure.Visible = activeSide.Contains(Sides.Left) && !isCoupled;
      this.trigLeftApply.Visible = activeSide.Contains(Sides.Left) && !isCoupled;

      // Without feedback data every trigger keeps its previous enabled state.
      if (_feedback != null && _feedback.Data != null)
      {
        // Only the visible group has its enabled state recomputed; hidden triggers keep whatever
        // they had.
        if (isCoupled)
        {
          this.trigCommonMeasure.Enabled = _feedback.Data.CanMeasureFeedback(Sides.Both);
          this.trigCommonApply.Enabled = _feedback.Data.CanMinimizeFeedback(Sides.Both);
        }
        else
        {
          this.trigRightMeasure.Enabled = (activeSide.Contains(Sides.Right) && _feedback.Data.CanMeasureFeedback(Sides.Right));
          this.trigRightApply.Enabled = (activeSide.Contains(Sides.Right) && _feedback.Data.CanMinimizeFeedback(Sides.Right));
          this.trigLeftMeasure.Enabled = (activeSide.Contains(Sides.Left) && _feedback.Data.CanMeasureFeedback(Sides.Left));
          this.trigLeftApply.Enabled = (activeSide.Contains(Sides.Left) && _feedback.Data.CanMinimizeFeedback(Sides.Left));
        }

        // Coupling becomes editable once any of threshold sources, feedback cancelers or safety
        // margins exists, which overrides the session-based value set above.
        this.boolSidesAreCoupled.Enabled = (_feedback.Data.ThresholdSources != null || _feedback.Data.FeedbackCancelers != null || _feedback.Data.SafetyMargins != null);
      }

      // The graph recalculation for the session's sides is requested only while a view is
      // attached.
      if (this.HasView)
      {
        (this.View as IFeedbackManagerControlsView).TriggerGraphCalculation(this.Session.AvailableSides);
      }
    }

    /// <summary> Event manager method to handle Feedback Measurement in a separate dialog via the fm button. </summary>
    private void CreateFeedbackMeasurementDialog(Sides sides)
    {
      try
      {
        // DoUpdate runs after Show returns and before the state presenter is disposed at the end
        // of the using block.
        using (var statePresenter = PresenterProvider.CreatePresenter<FeedbackMeasurementStatePresenter>("FeedbackMeasurementStatePresenter", this))
        {
          statePresenter.Sides = sides;
          statePresenter.Initialize();
          statePresenter.Show();

          // refresh the controls
          this.DoUpdate();
        }
      }
      catch (Exception ex)
      {
        // The error is logged and then rethrown unchanged, so the click handler's caller still
        // receives it.
        Log.Error(ex, "Failed to create the feedback measurement dialog.");
        throw;
      }
    }

    #endregion
  }
}
