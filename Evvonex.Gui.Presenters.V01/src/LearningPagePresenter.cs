/*
 * Shows the data learning settings: a check box that turns learning on and, for each side, lower
 * and upper limit boxes filled from the learning data's bands. Update copies the learning data
 * into the controls, and user changes are written back inside undoable scopes. The check box and
 * limit handlers are attached once in DoInitialize, while the learning node's NodeChanged is
 * attached only between OnActivate and OnDeactivate. After the view is ready, a pending learning
 * state runs a command and the disposition label is set.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Data Learning Page Presenter.
    /// </summary>
    public class LearningPagePresenter : BaseLearningPagePresenter
    {
        /// <summary>
        /// Check box for activating data learning.
        /// </summary>
        // ReSharper disable InconsistentNaming
        public IBool ckbLearningActive;
        /// <summary>
        /// The lower and upper limit boxes for each side; DoInitialize indexes them by side in the
        /// dictionaries below.
        /// </summary>
        public ISelectOne cbbLearningLimitRightLower, cbbLearningLimitRightUpper;
        public ISelectOne cbbLearningLimitLeftLower, cbbLearningLimitLeftUpper;
        public IGroupBox pnlLearningLimits, pnlLearningLimitsRight, pnlLearningLimitsLeft;
        public ILabel lblProposalsWarning;
        // ReSharper restore InconsistentNaming

        private IDictionary<Side, IGroupBox> pnlLearningLimitsSide;
        /// <summary>
        /// Lookups by side, built in DoInitialize, so that Update and the limit handler can loop
        /// over Sides.Both; they are null until DoInitialize has run.
        /// </summary>
        private IDictionary<Side, ISelectOne> cbbLearningLimitsLower, cbbLearningLimitsUpper;

        /// <summary>
        /// True while Update fills the controls; cbbLearningLimits_SelectionChanged then returns
        /// early, so indexes set by the code are not stored as user edits or undo steps.
        /// </summary>
        private bool _initializing;

        /// <summary>
        /// see base class
        /// </summary>
        protected override void DoInitialize()
        {
            base.DoInitialize();
            pnlLearningLimitsSide = new Dictionary<Side, IGroupBox>
                                        {
                                            {Side.Right, pnlLearningLimitsRight},
                                            {Side.Left, pnlLearningLimitsLeft}
                                        };
            cbbLearningLimitsLower = new Dictionary<Side, ISelectOne>
                                         {
                                             {Side.Right, cbbLearningLimitRightLower},
                                             {Side.Left, cbbLearningLimitLeftLower}
                                         };
            cbbLearningLimitsUpper = new Dictionary<Side, ISelectOne>
                                         {
                                             {Side.Right, cbbLearningLimitRightUpper},
                                             {Side.Left, cbbLearningLimitLeftUpper}
                                         };
            ckbLearningActive.SelectionChanged += ckbLearningActive_SelectionChanged;
            foreach (Side side in Sides.Both)
            {
                cbbLearningLimitsLower[side].SelectionChanged += cbbLearningLimits_SelectionChanged;
                cbbLearningLimitsUpper[side].SelectionChanged += cbbLearningLimits_SelectionChanged;
            }
            // View must implement ILearningPageView, or this cast throws InvalidCastException.
            var learningPageView = (ILearningPageView)View;
            learningPageView.ViewTranslation += LanguageChanged;
            learningPageView.LearningActiveInfo = Session.Fitting.Logging.Learning.Data.LearningInfo;
        }

        /// <summary>
        /// see base class
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            foreach (Side side in Sides.Both)
            {
                // Each activation shows the per-side labels in place of the charts.
                Charts[side].Visible = false;
                Labels[side].Visible = true;
            }
            Update();
            // Subscribed after the first Update and removed in OnDeactivate, so learning changes
            // refresh the page only while it is active.
            Session.Fitting.Logging.Learning.NodeChanged += Learning_NodeChanged;
        }

        /// <summary>
        /// see base class
        /// </summary>
        protected override void OnDeactivate()
        {
            Session.Fitting.Logging.Learning.NodeChanged -= Learning_NodeChanged;
            base.OnDeactivate();
        }

        /// <summary>
        /// overriden
        /// </summary>
        protected override void DoInitializeAfterView()
        {
            base.DoInitializeAfterView();
            // A pending learning result runs the command named FIN_GOTO_MULM before the
            // disposition label is set.
            if (Session.Fitting.Logging.Learning.Data.IsPending)
            {
                Context.ActionManager.GetCommand<SimpleCommand>(Constants.Commands.FIN_GOTO_MULM.ToString()).Execute();
            }
            // Applied wins over rejected; if neither holds, lblDisposition keeps its token.
            if (Session.Fitting.Logging.Learning.Data.IsApplied)
            {
                lblDisposition.Token = Tokens.LBL_DL_LEARNING_DATA_ACCEPTED;
            }
            else if (Session.Fitting.Logging.Learning.Data.IsRejected)
            {
                lblDisposition.Token = Tokens.LBL_DL_LEARNING_DATA_NOT_ACCEPTED;
            }
        }

        /// <summary>
        /// Update all controls on the page.
        /// </summary>
        protected void Update()
        {
            // The finally block resets _initializing even if reading the data throws, so that
            // later user edits are not ignored.
            try
            {
                _initializing = true;
                ILearningData learningData = Session.Fitting.Logging.Learning.Data;
                ckbLearningActive.SelectedInitial = learningData.GetLearningEnabled();
                ckbLearningActive.Enabled = learningData.CanEnableLearning;
                ISidesBand bandLearningLimitLower = learningData.LearningLimitLower;
                IDictionary<Side, ISelectOne> cbbLearningLimits = cbbLearningLimitsLower;
                foreach (Side side in Sides.Both)
                {
                    // Both panels are shown first; a side whose band is missing in either pass is
                    // hidden again below.
                    pnlLearningLimitsSide[side].Visible = true;
                }
                // Two passes: pass 0 uses the lower band and boxes, then the variables at the end
                // switch to the upper ones, so the same code fills both rows.
                for (int i = 0; i < 2; i++)
                {
                    foreach (Side side in Sides.Both)
                    {
                        // The items are cleared on every update so that repeated updates do not
                        // duplicate entries; a side without a band is left empty.
                        cbbLearningLimits[side].Items.Clear();
                        if (bandLearningLimitLower != null && bandLearningLimitLower.Groups.Keys.Contains(side))
                        {
                            // count counts only enabled items, so it is the box index and not the
                            // band index: for items [a disabled, b, c] with target c, b gets 0, c
                            // gets 1 and SelectedIndex becomes 1.
                            int count = 0;
                            string targetId = bandLearningLimitLower[side].SelectedItemId;
                            IList<IItem> itemList = bandLearningLimitLower[side].Items;
                            foreach (IItem item in itemList)
                            {
                                if (item.IsEnabled)
                                {
                                    // AddToken appends the item, so index count is the item just
                                    // added, which then receives the band item's id.
                                    cbbLearningLimits[side].Items.AddToken(item.Name.Value);
                                    cbbLearningLimits[side].Items[count].Id = item.Id;
                                    // A target that is disabled or absent sets no SelectedIndex
                                    // here.
                                    if (item.Id == targetId)
                                    {
                                        cbbLearningLimits[side].SelectedIndex = count;
                                    }
                                    count++;
                                }
                            }
                            cbbLearningLimits[side].Enabled = bandLearningLimitLower[side].IsEnabled;
                        }
                        else
                        {
                            // A side with no band is hidden until a later update finds its bands again.
                            pnlLearningLimitsSide[side].Visible = false;
                        }
                    }
                    bandLearningLimitLower = learningData.LearningLimitUpper;
                    cbbLearningLimits = cbbLearningLimitsUpper;
                }
                // The outer group box is shown while at least one side panel is visible.
                pnlLearningLimits.Visible = pnlLearningLimitsRight.Visible || pnlLearningLimitsLeft.Visible;
                // The warning needs learning to be on and the fine tuning proposal button flag to
                // be set.
                lblProposalsWarning.Visible = ckbLearningActive.Selected && Session.Fitting.Logging.Data.DisplayFineTuningProposalButtonVisible;
                UpdateChart();
            }
            finally
            {
                _initializing = false;
            }
        }

        /// <summary>
        /// Updates the chart with the current data
        /// </summary>
        protected override void UpdateChart()
        {
            // Without a session there is no data to chart, so the base update is skipped.
            if (Session == null)
            {
                return;
            }
            base.UpdateChart();
        }

        /// <summary>
        /// Enables or disables learning according to the check box.
        /// </summary>
        private void ckbLearningActive_SelectionChanged(object sender, EventArgs e)
        {
            // The undo token follows the new check state, and the data change is recorded under
            // that scope.
            using (Context.ActionManager.GetUndoableActionScope(ckbLearningActive.Selected ? Tokens.UNDO_DATALEARNING_ACTIVATE : Tokens.UNDO_DATALEARNING_DEACTIVATE))
            {
                Session.Fitting.Logging.Learning.Data.SetLearningEnabled(ckbLearningActive.Selected);
                Update();
            }
        }

        private void cbbLearningLimits_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes caused by Update filling the boxes are ignored.
            if (_initializing)
            {
                return;
            }
            ILearningData learningData = Session.Fitting.Logging.Learning.Data;
            using (Context.ActionManager.GetUndoableActionScope(Tokens.UNDO_CHANGE_VCLIMITS))
            {
                foreach (Side side in Sides.Both)
                {
                    // The sender is compared with all four boxes; only the band and side of the
                    // matching box receive its selected item id.
                    if (sender == cbbLearningLimitsLower[side])
                    {
                        learningData.LearningLimitLower[side].SelectedItemId = cbbLearningLimitsLower[side].SelectedItem.Id;
                    }
                    else if (sender == cbbLearningLimitsUpper[side])
                    {
                        learningData.LearningLimitUpper[side].SelectedItemId = cbbLearningLimitsUpper[side].SelectedItem.Id;
                    }
                }
            }
        }

        private void Learning_NodeChanged(object sender, EventArgs e)
        {
            // Any change to the learning node reloads the whole page from the data.
            Update();
        }

        /// <summary>
        /// Updates the view.
        /// </summary>
        private void LanguageChanged(object sender, EventArgs e)
        {
            // A translation refreshes the chart and its format strings only; the limit boxes keep
            // their tokens.
            UpdateChart();
            UpdateChartFormatStrings();
        }
    }
}
