/*
 * Presents program slots as pages of buttons with a selector, a link toggle and left/right paging
 * buttons. _shownPageIndex chooses which page's slot list the selector indexes into. It is reset
 * to the active slot's page on activation, on external REM mode changes and when paging is
 * re-allowed, and the paging buttons step it by one. Slot data changes, the XRemDisable toggle
 * command and paging all redraw through ConfigureProgramButtons. A user pick in the selector
 * becomes the active slot after an intermediate snapshot is taken. Data events are paired in
 * OnActivate/OnDeactivate, and the command handler in DoInitialize/DoDisposeManagedResources.
 */
#region

using System;
using Evvonex.Common;using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Vcl.Common;
using Evvonex.Gui.BLFacade;

#endregion

namespace Evvonex.Gui.Presenters.V01
{
    public partial class ProgramLinkingPresenter : BasePresenter
    {
        #region public members

        public IBool btnLink;

        public ITrigger btnMoreLeft;

        public ITrigger btnMoreRight;

        public ISelectOne sel1Program;

        #endregion

        /// <summary>
        /// Each of the five properties stores into a fixed slot of _btnPrograms (btnProgram1 at
        /// index 0 through btnProgram5 at index 4), and each getter is readable only inside this
        /// assembly.
        /// </summary>
        public IBool btnProgram1
        {
            internal get { return _btnPrograms[0]; }
            set { _btnPrograms[0] = value; }
        }
        public IBool btnProgram2
        {
            internal get { return _btnPrograms[1]; }
            set { _btnPrograms[1] = value; }
        }
        public IBool btnProgram3
        {
            internal get { return _btnPrograms[2]; }
            set { _btnPrograms[2] = value; }
        }
        public IBool btnProgram4
        {
            internal get { return _btnPrograms[3]; }
            set { _btnPrograms[3] = value; }
        }
        public IBool btnProgram5
        {
            internal get { return _btnPrograms[4]; }
            set { _btnPrograms[4] = value; }
        }

        #region Private Members

        private bool _allowLinkButton = true;
        private bool _allowMoreButtons = true;
        /// <summary>
        /// Changed only by CommandHandler_ToggleExternalRemMode, from the command's checked state.
        /// </summary>
        private bool _externalRemModeIsActive = false;

        private readonly IBool[] _btnPrograms = new IBool[5];
        /// <summary>
        /// Index of the page whose slot list the selector represents; it is -1 when
        /// ActiveSlotPageIndex finds the active slot on no page.
        /// </summary>
        int _shownPageIndex;
        /// <summary>
        /// Set before an idle redraw is queued, so further REM mode changes while it is true queue
        /// no extra callback.
        /// </summary>
        private bool _dirty;

        #endregion

        #region OnActivate and OnDeactivate

        protected override void OnActivate()
        {
            using (Log.GetIndenter(Log.TraceLevel.Flow, "{0}.OnActivate()",this))
            {
                base.OnActivate();

                // Data Events:
                Session.Fitting.Slots.NodeChanged += Slots_NodeChanged;
                // Subscribes on the slot that is active at this moment.
                Session.Fitting.Slots.Active.ExternalRemMode.Changed += ExternalRemMode_Changed;
                Log.DetailedFlow("event attached");

                // Computed before the forced refresh below so that the page holding the active
                // slot is the one drawn.
                _shownPageIndex = ActiveSlotPageIndex();

                // Calls the handler directly to load the link state and build the buttons once on
                // activation.
                Slots_NodeChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnDeactivate()
        {
            using (Log.GetIndenter(Log.TraceLevel.Flow, "{0}.OnDectivate()", this))
            {
                // Data Events:
                Session.Fitting.Slots.NodeChanged -= Slots_NodeChanged;
                Session.Fitting.Slots.Active.ExternalRemMode.Changed -= ExternalRemMode_Changed;
                Log.DetailedFlow("event detached");

                base.OnDeactivate();
            }
        }

        #endregion

        public bool AllowLinkButton
        {
            get
            {
                return _allowLinkButton;
            }
            set
            {
                _allowLinkButton = value;
                // Visibility is recomputed on every set, even when the value is unchanged.
                UpdateLinkButton();
            }
        }

        public bool AllowMoreButtons
        {
            get
            {
                return _allowMoreButtons;
            }
            set
            {
                // Only an actual change resets the page and redraws.
                if (value != _allowMoreButtons)
                {
                    _allowMoreButtons = value;

                    if (_allowMoreButtons)
                    {
                        _shownPageIndex = ActiveSlotPageIndex();
                    }
                    else
                    {
                        // Turning paging off moves an active slot at Program6 or beyond back to
                        // Program1 and shows page 0. This relies on the ordering of SlotId values.
                        if (Session.Fitting.Slots.Data.ActiveSlot >= SlotId.Program6)
                        {
                            Session.Fitting.Slots.Data.ActiveSlot = SlotId.Program1;
                        }

                        _shownPageIndex = 0;
                    }

                    ConfigureProgramButtons();
                }
            }
        }

        #region DoInitialize

        protected override void DoInitialize()
        {
            base.DoInitialize();

            // User Events:
            btnLink.SelectionChanged += BtnLink_SelectionChanged;
            btnMoreRight.Click += BtnMoreRight_Click;
            btnMoreLeft.Click += BtnMoreLeft_Click;
            sel1Program.SelectionChanged += sel1Program_SelectionChanged;

            // Final layout:
            btnMoreLeft.Visible = false;  // Will be triggered by ConfigureProgramButtons calls in OnActivate

            // Starts at 3, so the view is told at least three buttons. For example, pages with 2,
            // 5 and 4 slots give 5.
            int maximumPageButtonCount = 3;
            for (int pageindex = 0; pageindex < Session.Fitting.Slots.Data.PageCount; ++pageindex)
            {
                if (Session.Fitting.Slots.Data.GetSlotList(pageindex).Count > maximumPageButtonCount)
                {
                    maximumPageButtonCount = Session.Fitting.Slots.Data.GetSlotList(pageindex).Count;
                }
            }
            ((IProgramLinking)View).MaximumPageButtonCount = maximumPageButtonCount;

            UpdateLinkButton();

            // Registered here and unregistered in DoDisposeManagedResources, so the handler lives
            // as long as the presenter is not disposed.
            Context.ActionManager.GetCommand<ToggleCommand>(Constants.Commands.XRemDisable.ToString()).RegisterHandler(CommandHandler_ToggleExternalRemMode);
        }

        protected override void DoDisposeManagedResources()
        {
            Context.ActionManager.GetCommand<ToggleCommand>(Constants.Commands.XRemDisable.ToString()).UnregisterHandler(CommandHandler_ToggleExternalRemMode);

            base.DoDisposeManagedResources();
        }

        private void CommandHandler_ToggleExternalRemMode(ToggleAction action)
        {
            _externalRemModeIsActive =  action.Command.Checked;
            ConfigureProgramButtons();
        }

        #endregion

        private void UpdateLinkButton()
        {
            // Visible only if page 0 holds more than one slot, page 0 is shown and linking is
            // allowed. A single-slot first page hides it.
            btnLink.Visible = (Session.Fitting.Slots.Data.GetSlotList(0).Count > 1 && _shownPageIndex == 0 && AllowLinkButton);
        }

        private void BtnLink_SelectionChanged(object sender, EventArgs e)
        {
            Session.Fitting.Slots.Data.ProgramsAreLinked = btnLink.Selected;
        }

        private void BtnMoreRight_Click(object sender, EventArgs e)
        {
            // Steps the shown page forward by one without changing the active slot, then redraws
            // the buttons for that page.
            ++_shownPageIndex;
            ConfigureProgramButtons();
        }

        private void BtnMoreLeft_Click(object sender, EventArgs e)
        {
            --_shownPageIndex;
            ConfigureProgramButtons();
        }

        private void Slots_NodeChanged(object sender, EventArgs e)
        {
            // The linked flag is mirrored into the toggle before the program buttons are rebuilt.
            btnLink.SelectedInitial = Session.Fitting.Slots.Data.ProgramsAreLinked;
            ConfigureProgramButtons();
        }

        private void ExternalRemMode_Changed(object sender, EventArgs e)
        {
            // The page is updated immediately, but the redraw is deferred until the application is
            // idle.
            _shownPageIndex = ActiveSlotPageIndex();

            if (!_dirty)
            {
                _dirty = true;
                Context.RunWhenIdle(ConfigureProgramButtons);
            }
        }

        void sel1Program_SelectionChanged(object sender, EventArgs e)
        {
            // Don't adjust GUI (which the Interop layer does)
            // when the user clicks on an item that is currently selected.
            ISlotsData data = Session.Fitting.Slots.Data;
            // The selector index maps into the shown page's list. For example, with page list
            // [Program6, Program7], index 1 selects Program7, and nothing happens if Program7 is
            // already active.
            System.Collections.Generic.IList<SlotId> slotList = data.GetSlotList(_shownPageIndex);
            int currentActive = sel1Program.SelectedIndex;
            if (currentActive > -1 && slotList[currentActive] != data.ActiveSlot)
            {
                // The snapshot is taken before ActiveSlot changes, so it holds the state prior to
                // the switch.
                Session.TransactionManager.Data.TakeIntermediateSnapshot();
                data.ActiveSlot = slotList[currentActive];
            }
        }

        private int ActiveSlotPageIndex()
        {
            // Returns the first page whose slot list contains the active slot, scanning pages in
            // order.
            SlotId program = Session.Fitting.Slots.Data.ActiveSlot;

            for (int pageindex = 0; pageindex < Session.Fitting.Slots.Data.PageCount; ++pageindex)
            {
                System.Collections.Generic.IList<SlotId> slotList = Session.Fitting.Slots.Data.GetSlotList(pageindex);
                if (slotList.Contains(program))
                {
                    return pageindex;
                }
            }

            return -1; // not found
        }

        private int ActiveSlotIndex()
        {
            // Gives the active slot's position within the shown page, or -1 when that page does
            // not contain it.
            System.Collections.Generic.IList<SlotId> slotList = Session.Fitting.Slots.Data.GetSlotList(_shownPageIndex);

            SlotId program = Session.Fitting.Slots.Data.ActiveSlot;

            for (int i = 0; i < slotList.Count; ++i)
            {
                if (slotList[i] == program)
                {
                    return i;
                }
            }

            return -1; // not found
        }
    
    }
}
