using System;
using System.Collections.Generic;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views.V01.Types;

namespace Evvonex.Gui.Presenters.V01
{
	/// <summary>
	/// Presenter: EasyFitProgramAssignment
	/// </summary>
	public partial class EasyFitProgramAssignmentPresenter : BasePresenter
	{
        #region members

        public Evvonex.Vcl.Common.ILabel lblHeader;
        public Evvonex.Vcl.Common.ISelectOne cbxSelect;
        public Evvonex.Vcl.Common.IBool btnMore;
        public Evvonex.Vcl.Common.IPicture pbxProgram;

        private Evvonex.Gui.BLFacade.V01.Data.SlotId _slotId;
        
        #endregion
	
	
		#region event handlers
		
		/// <inheritdoc/>
		protected override void DoInitialize()
		{
			base.DoInitialize();

            cbxSelect.SelectionChanging += new EventHandler<SelectionChangingEventArgs>(CbxSelect_SelectionChanging);
			cbxSelect.SelectionChanged += new EventHandler<SelectionChangedEventArgs>(CbxSelect_SelectionChanged);
			btnMore.SelectionChanged += new EventHandler(BtnMore_Click);
			(this.View as IProgramAssignmentSlotView).HoverItemChanged += new EventHandler<SelectionChangedEventArgs>(EasyFitProgramAssignmentPresenter_HoverItemChanged);
        }

		private void EasyFitProgramAssignmentPresenter_HoverItemChanged(object sender, SelectionChangedEventArgs e)
		{
			if ((e != null) && (e.Item != null))
			{
				UpdateSelectedProgramImage(e.Item.Id);
			}
			else
			{
				 UpdateSelectedProgramImage(null);
			}
		}

		/// <inheritdoc/>
		protected override void OnActivate()
		{
			base.OnActivate();

			// The "more" toggle is offered only if the slot has extra features to show.
			btnMore.Visible = (Session.Fitting.Slots[SlotId].FeaturesEasy.IdList.Count > 0);

			if (this.View != null)
            {
				var v = (IProgramAssignmentSlotView)this.View;
				v.IsExpanded = false;
			}
		}

		/// <inheritdoc/>
		protected override void OnDeactivate()
		{
			base.OnDeactivate();
		}

		private void CbxSelect_SelectionChanging(object sender, SelectionChangingEventArgs args)
		{
			// SelectedIndex is -1 when nothing is chosen yet, which happens while the combo is
			// being filled, so no confirmation is asked then.
			if (cbxSelect.SelectedIndex > -1)
			{
				var slotData = Session.Fitting.Slots[SlotId].Data;
				// An item that is not in the assignable list, such as the "no program" entry,
				// gives -1 and is treated as a removal.
				int newIndex = slotData.AssignableContentList.IndexOf((args.Item as ITranslateable).Token.Value);

                // A confirmation dialog appears only when the slot data asks for one. Only an
                // explicit refusal cancels the change. The short-circuit operators make sure at
                // most one dialog is shown.
                bool cancelRequested =
                    (newIndex >= 0 &&
                     slotData.MustAskForConfirmationToAssignContent(newIndex) &&
                     GetUserConfirmation(Tokens.MSG_PROGASSIGN_WARNING_OVERWRITE_WITH_NEW) == false)
                    ||
                    (newIndex < 0 &&
                     slotData.MustAskForConfirmationToRemoveContent() &&
                     GetUserConfirmation(Tokens.MSG_PROGASSIGN_WARNING_DELETE) == false);

                if (cancelRequested)
                {
                    // Revert back to selected value because user hit "No" or "Cancel"
                    UpdateSelectedProgramImage(slotData.ContentName.Value.Id);
				    args.Cancel = true;
                }
			}
		}

		/// <summary>
		/// This handler runs only after SelectionChanging has let the change through. BeforeAction
		/// is raised before any data changes, so listeners can act first.
		/// </summary>
		private void CbxSelect_SelectionChanged(object sender, SelectionChangedEventArgs args)
		{
			if (cbxSelect.SelectedIndex > -1)
			{
				this.OnBeforeAction();

				var slotData = Session.Fitting.Slots[SlotId].Data;
			    int newIndex = slotData.AssignableContentList.IndexOf((args.Item as ITranslateable).Token.Value);

                if (newIndex >= 0)   // do not check for MustAskForConfirmationToAssignContent as the confirmation has already been requested by the VCL
				{
                    // Each assign or remove becomes one undoable step, labelled with the token
                    // passed in.
                    using (Context.ActionManager.GetUndoableActionScope(Tokens.UNDO_NEW_PROGRAM))
			        {
			            Context.ShowWaitCursor(true);
			            slotData.AssignContent(newIndex);
					    FeatureControlsExpanded = false;
					    OnShowFeatureControls();
			        }
				}
				else
                {
                    using (Context.ActionManager.GetUndoableActionScope(Tokens.UNDO_DELETE_PROGRAM))
                    {
                        Context.ShowWaitCursor(true);
                        FeatureControlsExpanded = false;
                        OnShowFeatureControls();

                        slotData = Session.Fitting.Slots[SlotId].Data; // need to get it again, because it may have been changed in the OnShowFeatureControls above

                        // The refresh is deferred until the application is idle, so
                        // SlotDataChanged sees the data after the removal and after the undo scope
                        // has been closed.
                        slotData.RemoveContent();

					    // Refresh on the next idle loop
                        Context.RunWhenIdle(() => { SlotDataChanged(this, EventArgs.Empty); } );
                    }
                }
			}
		}

		private void BtnMore_Click(object sender, EventArgs e)
		{
			FeatureControlsExpanded = btnMore.Selected && btnMore.Selected;
			OnShowFeatureControls();
		}

		#endregion

		#region properties
		/// <summary>
		/// Setting this moves the NodeChanged subscription from the old slot to the new one.
		/// SlotId.None is never unsubscribed, because it was never subscribed.
		/// </summary>
		public Evvonex.Gui.BLFacade.V01.Data.SlotId SlotId
		{
			get
			{
				return _slotId;
			}
			set
			{
				if (value != _slotId)
				{
					// Unregister data change event from old slot
					if (_slotId != Gui.BLFacade.V01.Data.SlotId.None)
					{
						Session.Fitting.Slots[_slotId].NodeChanged -= SlotDataChanged;
					}

					_slotId = value;
					Session.Fitting.Slots[_slotId].NodeChanged += SlotDataChanged;

					// Trigger update because no event is raised during assignment
					SlotDataChanged(this, EventArgs.Empty);
				}
			}
		}

		public bool FeatureControlsExpanded
		{
			set
			{
				// SelectedInitial is used to set the toggle from code. The check skips writes that
				// would change nothing.
				if (btnMore.Selected != value)
				{
					btnMore.SelectedInitial = value;
				}

				var v = (IProgramAssignmentSlotView)this.View;
				// The view expands only when the toggle is both selected and visible.
				v.IsExpanded = value && btnMore.Visible;
			}
			get { return btnMore.Selected; }
		}

		#endregion

		#region methods

		private void UpdateSelectedProgramImage(string id)
		{
			if (id == null)
			{
                // No program id means the picture is cleared by giving it an empty image name.
                pbxProgram.ImageName = "";
            }
			else
			{
                pbxProgram.ImageName = Context.SapphireResourceService.GetEasyFitUserProgramsImageRelativeFileName(id);
			}
		}

		private void SetSelectedProgramId(string id)
		{
			cbxSelect.SelectedItemId = id;
			UpdateSelectedProgramImage(id);
        }

		private void FillComboBox(ISelectOne comboBox, IList<Token> contentList)
		{
			// Add the optional item.
			if (Session.Fitting.Slots[SlotId].Data.CanRemoveContent)
			{
				comboBox.Items.AddToken(Tokens.LBL_USER_NO_PROGRAM);
			}

			for (int i = 0; i < contentList.Count; i++)
			{
				comboBox.Items.AddToken(contentList[i]);
			}
		}
		#endregion

        /// <summary>
        /// This event is triggered when "show feature controls" is opened.
        /// </summary>
        private EventHandler _eventShowFeatureControls;
        /// <summary>
        /// Event triggered when the "Show feature controls" link is activated.
        /// </summary>
        public event EventHandler ShowFeatureControls
        {
            add { _eventShowFeatureControls += value; }
            remove { _eventShowFeatureControls -= value; }
        }
        /// <summary>
        /// Fires  the "_eventShowFeatureControls" event.
        /// </summary>
        public void OnShowFeatureControls()
        {
            if (_eventShowFeatureControls != null)
            {
                _eventShowFeatureControls(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// This event is triggered before the selected feature is assinged
        /// </summary>
        private EventHandler _eventBeforeAction;
        /// <summary>
        /// Event triggered when the selected item in the Program Combo box changes.
        /// </summary>
        public event EventHandler BeforeAction
        {
            add { _eventBeforeAction += value; }
            remove { _eventBeforeAction -= value; }
        }
        /// <summary>
        /// Fires  the "BeforeAction" event.
        /// </summary>
        public void OnBeforeAction()
        {
            if (_eventBeforeAction != null)
            {
                _eventBeforeAction(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// This event is triggered after the selected feature is assinged
        /// </summary>
        private EventHandler _eventAfterAction;
        /// <summary>
        /// Event triggered when the selected feature is assigned.
        /// </summary>
        public event EventHandler AfterAction
        {
            add { _eventAfterAction += value; }
            remove { _eventAfterAction -= value; }
        }
        /// <summary>
        /// Fires  the "AfterAction" event.
        /// </summary>
        public void OnAfterAction()
        {
            if (_eventAfterAction != null)
            {
                _eventAfterAction(this, EventArgs.Empty);
            }
        }
    }
}
