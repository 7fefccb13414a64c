/*
 * Builds one slot presenter for each slot ID of the chosen program page, adds their views to the
 * page view, and shows dynamic feature controls for one selected slot. ProgramPage selects the
 * slot list and turns the images on for page 0. Slot presenters are created during initialization,
 * and only when program assignment can change. On activation their events and the slots' change
 * event are hooked up, and on deactivation they are unhooked. Each event updates the selected slot
 * and rebuilds the controls, which read DynamicData to get that slot's feature data.
 */
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Evvonex.Gui.Presenters.V01
{
    public class EasyFitProgramAssignmentPagePresenter : BaseDynamicPagePresenter
    {
        #region Fields

        /// <summary>
        /// Filled once during initialization in the order of the slot IDs, and disposed with the
        /// page.
        /// </summary>
        private List<EasyFitProgramAssignmentPresenter> _slotList = new List<EasyFitProgramAssignmentPresenter>();
        /// <summary>
        /// Slot whose feature data DynamicData returns; it stays SlotId.First until a slot
        /// presenter raises AfterAction or ShowFeatureControls.
        /// </summary>
        private SlotId _selectedSlotId = SlotId.First;

        #endregion

        #region Public properties
        
        /// <summary>
        /// Each get wraps the live list in a new read-only view, so later additions show through.
        /// </summary>
        internal ReadOnlyCollection<EasyFitProgramAssignmentPresenter> SlotList
        {
            get { return new ReadOnlyCollection<EasyFitProgramAssignmentPresenter>(_slotList); }
        }

        /// <summary>
        /// 0 is ProgramAssignment
        /// 1 is ProgramEditor
        /// </summary>
        public int ProgramPage
        {
            get;
            set;
        }

        #endregion

        protected override void DoInitialize()
        {
            base.DoInitialize();

            // The slot IDs depend on ProgramPage, so ProgramPage must be set before
            // initialization.
            var slotIds = Session.Fitting.Slots.Data.GetSlotList(ProgramPage);

            // When assignment cannot change, no slot presenters are created, and DynamicData then
            // returns null.
            if (Session.Fitting.Slots.Data.CanChangeProgramAssignment)
            {
                foreach (var id in slotIds)
                {
                    if (ProgramPage == 1)
                    {
                        if (Session.Fitting.Slots[id].FeaturesEasy != null)
                        {
                            var count = Session.Fitting.Slots[id].FeaturesEasy.IdList.Count;
                        }
                    }

                    // Each presenter is created with this page as its parent, tracked in the list,
                    // and its view is appended to the page view's slot list.
                    var p = this.PresenterProvider.CreateAndInitializePresenter<EasyFitProgramAssignmentPresenter>(this, string.Empty);
                    this._slotList.Add(p);
                    // SlotId is assigned only after CreateAndInitializePresenter returns.
                    p.SlotId = id;
                    (this.View as IProgramAssignmentPageView).SlotList.Add(p.View);
                    (this.View as IProgramAssignmentPageView).ShowImages = ProgramPage == 0;
                }
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            foreach (var p in _slotList)
            {
                // Attached on every activation and removed in OnDeactivate; the two must stay
                // paired so handlers are not added twice.
                p.BeforeAction += SlotPresenter_BeforeAction;
                p.AfterAction += SlotPresenter_AfterAction;
                p.ShowFeatureControls += SlotPresenter_ShowFeatureControls;
            }

            RefreshDynamicControls();
            // Any later change to a slot rebuilds the dynamic controls.
            Session.Fitting.Slots.ChildChanged += Slots_ChildChanged;
        }

        private void Slots_ChildChanged(object sender, EventArgs e)
        {
            RefreshDynamicControls();
        }

        protected override void OnDeactivate()
        {
            foreach (var p in _slotList)
            {
                p.BeforeAction -= SlotPresenter_BeforeAction;
                p.AfterAction -= SlotPresenter_AfterAction;
                p.ShowFeatureControls -= SlotPresenter_ShowFeatureControls;
            }
            Session.Fitting.Slots.ChildChanged -= Slots_ChildChanged;
            base.OnDeactivate();
        }

        protected override void DoDisposeManagedResources()
        {
            foreach (var p in _slotList)
            {
                // DisposeSafely takes a ref argument, and a foreach variable cannot be passed by
                // ref, so a local copy is used.
                var s = p;
                DisposeSafely(ref s);
            }

            base.DoDisposeManagedResources();
        }

        protected override void CreateDynamicControls()
        {
            using (new LayoutLock(this))
            {
                // get the band list
                List<IBand> easyFitBandList = GetBusinessLogicBandList();
                // The band layout is chosen by the band set key, the business-logic bands and the
                // marketing family of the preferred side's instrument, while the layout is locked.
                base.CreateDynamicControls(this.BandSetKey, easyFitBandList, this.Session[Session.PreferredSide].Instrument.Data.MarketingFamily.Id, "EasyFitFeatures");
            }
        }

        protected override IDynamicData DynamicData
        {
            get
            {
                // The linear search keeps the last match if a slot ID repeats.
                EasyFitProgramAssignmentPresenter presenter = null;
                foreach (var pres in this.SlotList)
                {
                    if (pres.SlotId == _selectedSlotId)
                    {
                        presenter  = pres;
                    }
                }

                if (presenter == null)
                {
                    return null;
                }

                if (SlotList != null && SlotList.Count > 0)
                {
                    // With slots present, the selected slot's feature controls must be expanded;
                    // otherwise there is no dynamic data.
                    if (!presenter.FeatureControlsExpanded)
                    {
                        return null;
                    }             
                }

                // Feature data is returned when the slot has content or its content cannot be
                // removed; an empty slot whose content can be removed shows no features.
                if (Session.Fitting.Slots[_selectedSlotId].Data.ContentName.HasValue || !Session.Fitting.Slots[_selectedSlotId].Data.CanRemoveContent)
                {
                    return Session.Fitting.Slots[this._selectedSlotId].FeaturesEasy;
                }
                else
                {
                    return null;
                }
            }
        }

        protected override string BandSetKey
        {
            get
            {
                return "EasyFitFeaturesControlBands";
            }
        }

        private void SlotPresenter_BeforeAction(object sender, EventArgs e)
        {
        }

        private void SlotPresenter_AfterAction(object sender, EventArgs e)
        {
            // The slot that just acted becomes the selected one, so the rebuilt controls follow
            // it.
            _selectedSlotId = (sender as EasyFitProgramAssignmentPresenter).SlotId;
            RefreshDynamicControls();
        }


        private void SlotPresenter_ShowFeatureControls(object sender, EventArgs e)
        {
            // The other slots are collapsed so only the requesting slot can stay expanded; it is
            // then activated and the controls are rebuilt for it.
            _selectedSlotId = (sender as EasyFitProgramAssignmentPresenter).SlotId;

            foreach (var slot in this.SlotList)
            {
                if (slot.SlotId != this._selectedSlotId)
                {
                    slot.FeatureControlsExpanded = false;
                }
            }

            (sender as EasyFitProgramAssignmentPresenter).Activate();

            RefreshDynamicControls();
        }
 
    }
}
