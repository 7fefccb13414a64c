/*
 * Shows the fine-tuning proposals logged for one side of the active slot as a checklist, plus
 * optional MPO and response delta grids and a change-message text. OnActivate subscribes to the
 * slot, checklist and button events and then rebuilds everything through UpdateView. A change
 * inside the proposal data only refreshes the messages and grids, leaving the checklist as it is.
 * Checking an item writes the state back into the proposal item and records, in a static
 * dictionary shared by all instances, whether this side has any selection; IsAnyProposalSelected
 * combines both sides. Configure should set the side before activation, because Side otherwise
 * logs an error and falls back to the session's preferred side.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// Presenter: DataLoggingFineTuningProposalSide
    /// </summary>
    public class DataLoggingFineTuningProposalSidePresenter : BasePresenter
    {
        #region members

        public Evvonex.Vcl.Common.ISelectMany clbFineTuningProposal;
        public Evvonex.Vcl.Common.ILabel lblAmplificationTitle;
        public Evvonex.Vcl.Common.IDataGrid tuningGrid;
        public Evvonex.Vcl.Common.IDataGrid mpoGrid;
        public Evvonex.Vcl.Common.ILabel lblReasonNoData;
        public Evvonex.Vcl.Common.ITrigger btnShowDataGrid;
        public Evvonex.Vcl.Common.ILabel lblFeaturesTitle;
        public Evvonex.Vcl.Common.ILabel lblChangeMessages;

        /// <summary>
        /// Static, so a left and a right presenter each write their own key into the same
        /// dictionary. LEFT and RIGHT are preset, so the reads in IsAnyProposalSelected always find
        /// both keys.
        /// </summary>
        static Dictionary<Evvonex.Common.Side, bool> _isAnyProposalSelected = new Dictionary<Evvonex.Common.Side,bool>() {{Evvonex.Common.Side.LEFT, false},{Evvonex.Common.Side.RIGHT, false}};        
        private event EventHandler _proposalSelectionChanged;
        /// <summary>
        /// Toggled by btnShowDataGrid and kept for the lifetime of the instance. It controls the
        /// visibility of the grids and labels, and whether UpdateDataGrids pushes values at all.
        /// </summary>
        private bool _isDataGridVisible = false;
        /// <summary>
        /// Remains UNDEFINED until Configure is called; the Side getter guards against that case.
        /// </summary>
        private Evvonex.Common.Side _side = Evvonex.Common.Side.UNDEFINED;

        #endregion


        #region event handlers

        /// <inheritdoc/>
        protected override void OnActivate()
        {
            base.OnActivate();

            lblChangeMessages.Visible = tuningGrid.Visible = mpoGrid.Visible = _isDataGridVisible;

            // OnDeactivate removes these handlers with newly created delegates, which compare
            // equal to these because they have the same target and method.
            Session.Fitting.Slots.NodeChanged += new EventHandler(Slots_NodeChanged);
            clbFineTuningProposal.SelectionChanged += new EventHandler<SelectionChangedEventArgs>(clbFineTuningProposal_SelectionChanged);
            // Without data for the active slot there is no slot id to look up proposals with, so
            // the proposal subscription is skipped.
            if (Session.Fitting.Slots.Active.Data != null)
            {
                IProposalSlotSide proposalSide = Session.Fitting.Logging.Proposals[Session.Fitting.Slots.Active.Data.SlotId][this.Side];
                // Removing before adding keeps at most one registration from this presenter, even
                // when activation or slot changes repeat.
                proposalSide.NodeChanged -= proposal_NodeChanged;
                proposalSide.NodeChanged += proposal_NodeChanged;
            }
            btnShowDataGrid.Click += new EventHandler(BtnShowDataGrid_Click);

            UpdateView();
        }

        /// <inheritdoc/>
        protected override void OnDeactivate()
        {
            base.OnDeactivate();

            Session.Fitting.Slots.NodeChanged -= new EventHandler(Slots_NodeChanged);
            clbFineTuningProposal.SelectionChanged -= new EventHandler<SelectionChangedEventArgs>(clbFineTuningProposal_SelectionChanged);
            btnShowDataGrid.Click -= new EventHandler(BtnShowDataGrid_Click);
        }

        /// <summary>
        /// Runs when the slots node changes. It moves the proposal subscription to the side of
        /// whichever slot is now active, then rebuilds the whole view.
        /// </summary>
        private void Slots_NodeChanged(object sender, EventArgs e)
        {
            IProposalSlotSide proposalSide = Session.Fitting.Logging.Proposals[Session.Fitting.Slots.Active.Data.SlotId][this.Side];
            proposalSide.NodeChanged -= proposal_NodeChanged;
            proposalSide.NodeChanged += proposal_NodeChanged;
            UpdateView();
        }

        /// <summary>
        /// Only the messages and grids are refreshed here, so the checklist items and their current
        /// check states are not rebuilt.
        /// </summary>
        private void proposal_NodeChanged(object sender, EventArgs e)
        {
            UpdateChangeMessagesAndDataGrids();
        }

        private void clbFineTuningProposal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The Tag is the IProposalItem attached in UpdateView, so the checkbox state is
            // written back into the proposal model.
            var itemTag = e.Item.Tag as IProposalItem;

            if (itemTag != null)
            {
                itemTag.Checked = e.Item.Selected;
            }
            else
            {
                Log.Error("Expected an proposal item but didn't get one.");
            }

            // Recomputed from the whole list rather than from this one item, so unchecking the
            // last checked item sets the flag back to false.
            _isAnyProposalSelected[Side] = clbFineTuningProposal.SelectedItems.Count > 0;

            if (null != _proposalSelectionChanged)
            {
                _proposalSelectionChanged(this, EventArgs.Empty);
            }
        }

        private void BtnShowDataGrid_Click(object sender, EventArgs e)
        {
            // Flipping the flag and calling UpdateView clears and refills the checklist from the
            // model, not just the grid visibility.
            _isDataGridVisible = !_isDataGridVisible;
            UpdateView();
        }
        #endregion

        #region properties
        public Evvonex.Common.Side Side
        {
            get
            {
                // Logs the error and falls back to the preferred side rather than throwing, so
                // lookups keyed by side still work.
                if (_side == Evvonex.Common.Side.UNDEFINED)
                {
                    Log.Error("LoggingDataSidePresenter: Side should not be UNDEFINED!");
                    return Session.PreferredSide;
                }

                return _side;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Stores the side used for every proposal lookup. If a view is attached, it is cast to
        /// ITuningGrid and configured for that side with the AMPLIFICATIONS_CHANGES tuning type.
        /// </summary>
        public void Configure(Evvonex.Common.Side side)
        {
            _side = side;

            if (HasView)
            {
                ((Evvonex.Gui.Views.V01.Types.ITuningGrid)this.View).Configure(
                side,
                Gui.Common.TuningType.AMPLIFICATIONS_CHANGES,
                10);
            }
        }

        /// <summary>
        /// The ProposalSelectionChanged event is triggered when a proposal is checked/unchecked
        /// </summary>
        public event EventHandler ProposalSelectionChanged
        {
            add
            {
                _proposalSelectionChanged += value;
            }

            remove
            {
                _proposalSelectionChanged -= value;
            }
        }

        /// <summary>
        /// Lets other presenters in the assembly force a full rebuild.
        /// </summary>
        internal void Refresh()
        {
            this.UpdateView();
        }

        /// <summary>
        /// Data availability is checked at two levels: first the slot's proposals, then this side
        /// within them. A missing level at either point shows the no-data reason instead of the
        /// checklist. For example, a slot with data only for RIGHT makes the LEFT presenter show
        /// its reason label.
        /// </summary>
        private void UpdateView()
        {
            lblAmplificationTitle.Visible = mpoGrid.Visible = tuningGrid.Visible = lblChangeMessages.Visible = _isDataGridVisible;
            // Resets the no-data state first. This clears its token and makes the checklist and
            // toggle button visible again before the data checks decide otherwise.
            ShowReasonNoData(false);

            ISlot slot = Session.Fitting.Slots.Active;

            if (slot.Data != null)
            {
                SlotId activeSlotId = slot.Data.SlotId;
                // Items and the selection flag are reset before refilling, so entries from a
                // previously active slot cannot remain. The flag also stays false when no data is
                // found.
                clbFineTuningProposal.Items.Clear();
                _isAnyProposalSelected[this.Side] = false;

                IProposals proposals = Session.Fitting.Logging.Proposals;

                if (proposals[activeSlotId].HasData)
                {
                    if (proposals[activeSlotId][this.Side].HasData)
                    {
                        foreach (var proposal in proposals[activeSlotId][this.Side].Data.Items)
                        {
                            // Displays the proposal's message and keeps the proposal in Tag for
                            // write-back. The initial Selected state comes from the model's
                            // Checked value.
                            ISelectItem item = new Item(proposal.Message)
                            {
                                Tag = proposal,
                                Selected = proposal.Checked
                            };

                            clbFineTuningProposal.Items.Add(item);
                        }

                        if (HasView)
                        {
                            ((Evvonex.Gui.Views.V01.Types.IDataLoggingFineTuningProposalSideView)this.View).UpdateItemAppearance();
                        }

                        // Derived from the Selected values preloaded above, so the shared flag
                        // matches the model right after a rebuild.
                        _isAnyProposalSelected[this.Side] = clbFineTuningProposal.SelectedItems.Count > 0;
                        UpdateChangeMessages(proposals, activeSlotId);
                        UpdateDataGrids(proposals, activeSlotId);
                    }
                    else
                    {
                        ShowReasonNoData(true);
                    }
                }
                else
                {
                    ShowReasonNoData(true);
                }

            }
            else
            {
                // Only logs. The checklist is not cleared in this branch, so it keeps whatever
                // items it already had.
                Log.Error("Fine Tuning Proposals: Didn't get slot data of the active slot.");
            }
        }

        /// <summary>
        /// Does nothing while the grids are hidden, so hidden grids keep their previous values
        /// until the toggle is switched on and the view is rebuilt.
        /// </summary>
        private void UpdateDataGrids(IProposals proposals, SlotId activeSlotId)
        {
            if (_isDataGridVisible)
            {
                mpoGrid.Values = proposals[activeSlotId][this.Side].Data.MpoDeltas;
                tuningGrid.Values = proposals[activeSlotId][this.Side].Data.ResponseDeltas;
            }
        }

        private void UpdateChangeMessages(IProposals proposals, SlotId activeSlotId)
        {
            // The token texts are joined with a blank line between them, e.g. "A", "B" gives
            // "A\n\nB". The separator depends on the accumulated text, so a leading empty token
            // adds nothing: "", "B" gives "B".
            var changeMessages = proposals[activeSlotId][this.Side].Data.ChangeMessages;

            string changeMessage = "";

            foreach (Token token in changeMessages)
            {
                if (!string.IsNullOrEmpty(changeMessage))
                {
                    changeMessage += "\n\n";
                }

                changeMessage += token.Text;
            }

            lblChangeMessages.Text = changeMessage;
            // The features title appears only when the grids are shown and at least one message
            // exists. This runs after ShowReasonNoData has hidden it.
            lblFeaturesTitle.Visible = _isDataGridVisible && !string.IsNullOrEmpty(changeMessage);
        }

        /// <summary>
        /// A lighter refresh used for changes inside the proposal data. If either level has no data
        /// it silently does nothing and does not show the reason label.
        /// </summary>
        private void UpdateChangeMessagesAndDataGrids()
        {
            ISlot slot = Session.Fitting.Slots.Active;

            if (slot.Data != null)
            {
                SlotId activeSlotId = slot.Data.SlotId;

                IProposals proposals = Session.Fitting.Logging.Proposals;

                if (proposals[activeSlotId].HasData && proposals[activeSlotId][this.Side].HasData)
                {
                    UpdateChangeMessages(proposals, activeSlotId);
                    UpdateDataGrids(proposals, activeSlotId);
                }
            }
            else
            {
                Log.Error("Fine Tuning Proposals: Didn't get slot data of the active slot.");
            }
        }

        /// <summary>
        /// Central visibility switch: the reason label and the checklist/button are mutually
        /// exclusive, and the grids additionally need the toggle to be on.
        /// </summary>
        private void ShowReasonNoData(bool isReasonNoDataVisible)
        {
            lblReasonNoData.Visible = isReasonNoDataVisible;

            if (isReasonNoDataVisible)
            {
                ISlot slot = Session.Fitting.Slots.Active;

                // When slot data is missing, the label becomes visible but keeps whatever token it
                // had before.
                if (slot.Data != null)
                {
                    SlotId activeSlotId = slot.Data.SlotId;
                    IProposals proposals = Session.Fitting.Logging.Proposals;
                    lblReasonNoData.Token = proposals[activeSlotId][Side].ReasonForNoDataAvailable;
                }
            }
            else
            {
                lblReasonNoData.Token = null;
            }

            clbFineTuningProposal.Visible = btnShowDataGrid.Visible = !isReasonNoDataVisible;
            lblAmplificationTitle.Visible = tuningGrid.Visible = mpoGrid.Visible = lblChangeMessages.Visible = !isReasonNoDataVisible && _isDataGridVisible;
            // Always hidden here; UpdateChangeMessages shows it again afterwards when there is
            // text to display.
            lblFeaturesTitle.Visible = false;
        }

        /// <summary>
        /// True if either side has a checked proposal. Being static, it can be queried without a
        /// presenter instance.
        /// </summary>
        public static bool IsAnyProposalSelected
        {
            get
            {
                return _isAnyProposalSelected[Evvonex.Common.Side.LEFT] || _isAnyProposalSelected[Evvonex.Common.Side.RIGHT];
            }
        }
        #endregion
    }
}
