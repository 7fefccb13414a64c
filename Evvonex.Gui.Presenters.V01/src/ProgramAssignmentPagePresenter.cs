/*
 * Creates one slot presenter per fitting slot, but only when program assignment may be changed,
 * and adds each slot's view to the page view's slot list. Activation shows the copy, swap and
 * delete labels as the slot data allows and subscribes to each slot's BeforeAction. Deactivation
 * unsubscribes, and disposal disposes every slot presenter. Before any slot acts, every slot saves
 * its data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Presenters.V01
{
	public class ProgramAssignmentPagePresenter : BasePagePresenter
	{
        private readonly List<ProgramAssignmentSlotPresenter> _slotList = new List<ProgramAssignmentSlotPresenter>();
        public ILabel CopyToLabel;
        public ILabel SwapWithLabel;
        public ILabel DeleteLabel;

        internal ReadOnlyCollection<ProgramAssignmentSlotPresenter> SlotList
        {
            get { return new ReadOnlyCollection<ProgramAssignmentSlotPresenter>(_slotList); }
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();
            IList<SlotId> slotList = Session.Fitting.Slots.Data.GetSlotList();
            // When changes are not allowed, no slot presenters are created, so SlotList stays
            // empty and the later loops run over nothing.
            if (Session.Fitting.Slots.Data.CanChangeProgramAssignment)
                foreach (var slotId in slotList)
                {
                    var slotPresenter = PresenterProvider.CreateAndInitializePresenter<ProgramAssignmentSlotPresenter>(this);
                    slotPresenter.Configure(slotId);
                    _slotList.Add(slotPresenter);
                    ((IProgramAssignmentPageView)View).SlotList.Add(slotPresenter.View);
                }
        }

        protected override void OnActivate()
		{
			base.OnActivate();
			CopyToLabel.Visible = Session.Fitting.Slots.Data.CanCopySlots;
			SwapWithLabel.Visible = Session.Fitting.Slots.Data.CanSwapSlots;
			DeleteLabel.Visible = Session.Fitting.Slots.Data.CanDeleteSlots;
			foreach (var slotPresenter in _slotList)
			    slotPresenter.BeforeAction += SlotPresenter_BeforeAction;
		}

        protected override void OnDeactivate()
        {
            // Removing the handler here balances the subscription in OnActivate, so a later
            // activation does not attach it twice.
            foreach (var slotPresenter in _slotList)
                slotPresenter.BeforeAction -= SlotPresenter_BeforeAction;
            base.OnDeactivate();
        }

	    protected override void DoDisposeManagedResources()
	    {
	        foreach (var slotPresenter in _slotList)
	        {
	            var presenter = slotPresenter;
	            DisposeSafely(ref presenter);
	        }
	        base.DoDisposeManagedResources();
	    }

	    /// <summary>
	    /// Any one slot's BeforeAction makes all slots save their data, not only the sender.
	    /// </summary>
	    private void SlotPresenter_BeforeAction(object sender, EventArgs e)
	    {
	        foreach (var slotPresenter in _slotList)
	            slotPresenter.SaveBlData();
	    }
	}
}
