/*
 * Presents one side's soft noise management choice as a single-select control with three toggle
 * buttons, filled from the active slot's data for that side. On activation it subscribes to node
 * changes of the active slot's side, to the active slot's external rem mode changes and to the
 * external rem mode toggle command, then runs a full Update; deactivation detaches them. Update
 * shows, hides and labels the items from the side's state ids and selects the current state while
 * _skipEvents is set, so the buttons' shared handler ignores that selection. A button the user
 * selects writes its id into every affected slot.
 */
namespace Evvonex.Gui.Presenters.V01
{
    using System;
    using Evvonex.Common;
    using Evvonex.Gui.BLFacade.V01;
    using Evvonex.Gui.BLFacade.V01.Data;
    using Evvonex.Vcl.Common;
    using Evvonex.Gui.Views.V01.Types;

    using Log = Evvonex.Common.Log;
    using Constants = Evvonex.Gui.Common.Constants;

    public class SoftNoiseManagementPresenter : BasePresenter
    {
        public ILabel lblSoftNoiseManagement;
        public ISelectOne sel1SoftNoiseManagement;
        public IBool btnSoftNoiseManagement0;
        public IBool btnSoftNoiseManagement1;
        public IBool btnSoftNoiseManagement2;

        private Side _side;
        private ISlots _slots;
        /// <summary>
        /// Set only while Update assigns the selection, so the button handler does not write the
        /// displayed state back into the slots.
        /// </summary>
        private bool _skipEvents;
        /// <summary>
        /// True while an idle-time Update is queued, so a burst of external rem mode changes queues
        /// only one Update.
        /// </summary>
        private bool _dirty;


        /// <summary>
        /// OnActivate, OnDeactivate and Update all read Side, so this should run before activation;
        /// the cast throws unless View implements ISoftNoiseManagement.
        /// </summary>
        public void Configure(Side side)
        {
            ((ISoftNoiseManagement)View).Side = _side = side;
        }


        protected override void DoInitialize()
        {
            base.DoInitialize();

            _slots = Session.Fitting.Slots;

            // All three buttons share one handler, which tells them apart by the sender.
            btnSoftNoiseManagement0.SelectionChanged += BtnSoftNoiseManagementX_SelectionChanged;
            btnSoftNoiseManagement1.SelectionChanged += BtnSoftNoiseManagementX_SelectionChanged;
            btnSoftNoiseManagement2.SelectionChanged += BtnSoftNoiseManagementX_SelectionChanged;
        }


        protected override void OnActivate()
        {
            using (Log.GetIndenter(Log.TraceLevel.Normal, "{0}.OnActivate()", this))
            {
                base.OnActivate();

                var slot = _slots.Active;
                // The slot is only indexed by Side when it has that side.
                if (slot.Data.AvailableSides.Contains(Side))
                {
                    slot[Side].NodeChanged += ActiveSlotSide_NodeChanged;
                }

                Session.Fitting.Slots.Active.ExternalRemMode.Changed += ExternalRemMode_Changed;
                Log.DetailedFlow("event attached");

                // subscribe to the toggle command for external rem mode
                Context.ActionManager.GetCommand<ToggleCommand>(Constants.Commands.ToggleExternalRemMode.ToString()).RegisterHandler(CommandHandler_ToggleExternalRemMode);

                // Runs after every subscription is in place, so the page reflects the current
                // state when it is entered.
                Update();
            }
        }


        protected override void OnDeactivate()
        {
            using (Log.GetIndenter(Log.TraceLevel.Normal, "{0}.OnDectivate()", this))
            {
                Context.ActionManager.GetCommand<ToggleCommand>(Constants.Commands.ToggleExternalRemMode.ToString()).UnregisterHandler(CommandHandler_ToggleExternalRemMode);

                Session.Fitting.Slots.Active.ExternalRemMode.Changed -= ExternalRemMode_Changed;
                Log.DetailedFlow("event detached");

                base.OnDeactivate();

                var slot = _slots.Active;
                if (slot.Data.AvailableSides.Contains(Side))
                {
                    slot[Side].NodeChanged -= ActiveSlotSide_NodeChanged;
                }
            }
        }


        public Side Side { get { return _side; } }


        // causes complete Update of the page
        public void Update()
        {
            // Cleared first, so a change that arrives during or after this pass queues a fresh
            // Update.
            _dirty = false;

            // When the session is disposed, the controls are left exactly as they were.
            if (_slots.SessionIsDisposed)
            {
                return;
            }

            var slot = _slots.Active;
            // With no such side, only the label and the selector are hidden; items and selection
            // are not touched.
            if (!slot.AvailableSides.Contains(Side))
            {
                lblSoftNoiseManagement.Visible = false;
                sel1SoftNoiseManagement.Visible = false;
                return;
            }

            lblSoftNoiseManagement.Visible = true;
            sel1SoftNoiseManagement.Visible = true;

            var slotSide = slot[Side];
            var slotSideData = slotSide.Data;
            var idList = slotSideData.SoftNoiseManagementStateIds;

            var idListEnabled = slotSideData.SoftNoiseManagementStatesEnabled;
            // Example: with three items and two state ids, items 0 and 1 take those ids, and their
            // enabled flags are looked up by id; item 2 is hidden. Ids beyond the item count are
            // never shown.
            for (int i = 0; i < sel1SoftNoiseManagement.Items.Count; i++)
            {
                if (i < idList.Count)
                {
                    sel1SoftNoiseManagement.Items[i].Visible = true;
                    sel1SoftNoiseManagement.Items[i].Id = idList[i];
                    sel1SoftNoiseManagement.Items[i].Enabled = idListEnabled[idList[i]];
                }
                else
                {
                    sel1SoftNoiseManagement.Items[i].Visible = false;
                }
            }

            
            // Assigning the selection raises the buttons' SelectionChanged; the finally resets the
            // flag even if the assignment throws.
            try
            {
                _skipEvents = true;

                sel1SoftNoiseManagement.SelectedItemId = slotSide.Data.SoftNoiseManagementStateId;
            }
            finally
            {
                _skipEvents = false;
            }

            // Layout is recomputed because item and control visibility may have changed.
            View.CalculateLayout();
        }


        private void ActiveSlotSide_NodeChanged(object sender, EventArgs e)
        {
            Update();
        }


        private void BtnSoftNoiseManagementX_SelectionChanged(object sender, EventArgs e)
        {
            IBool btn = (IBool)sender;

            // Skips programmatic selection, sessions without this side, and the event of the
            // button being turned off, so only the newly selected button acts.
            if (_skipEvents || !Session.AvailableSides.Contains(Side) || !btn.Selected)
            {
                return;
            }

            // The chosen state goes to every affected slot, not just the active one. A slot
            // lacking this side takes it on the other side only when sides are coupled; otherwise
            // it is left unchanged. The choice is one undo step, as a features page's choice is.
            using (Context.ActionManager.IsUndoAllowed ? Context.ActionManager.GetUndoableActionScope(UpdateHelper.GetUndoActionToken(btn.Token.GetValueOrDefault(), Session, Side)) : null)
            foreach (SlotId slotId in _slots.Data.AffectedSlotIds)
            {
                if (_slots[slotId].AvailableSides.Contains(Side))
                {
                    _slots[slotId][Side].Data.SoftNoiseManagementStateId = btn.Id;
                }
                else if (_slots.Data.SidesAreCoupled)
                {
                    // sides are coupled, so set the other side of the slot
                    _slots[slotId][Sides.Other(Side)].Data.SoftNoiseManagementStateId = btn.Id;
                }
            }
        }


        private void ExternalRemMode_Changed(object sender, EventArgs e)
        {
            // A queued Update already covers this change.
            if (_dirty) return;

            _dirty = true;

            Context.RunWhenIdle(Update);
        }


        /// <summary>
        /// The whole view is hidden while the toggle command is checked and shown again when it is
        /// unchecked.
        /// </summary>
        private void CommandHandler_ToggleExternalRemMode(ToggleAction action)
        {
            ((ISoftNoiseManagement)View).Visible = !action.Command.Checked;
        }
    }
}
