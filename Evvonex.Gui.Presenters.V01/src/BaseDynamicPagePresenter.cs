/*
 * Keeps a page of dynamic controls in step with side-aware business-logic bands, and writes
 * control edits back into the page's dynamic data. Controls are created under an undo lock when
 * the page is initialized. On activation the page subscribes to node changes on the active slot,
 * and refreshes its controls on every activation after the first. A `_disableUpdates` flag, shared
 * by the coupling handler and the refresh path, makes `OnDynamicControlChanged` ignore changes
 * raised while controls are repopulated or side coupling is switched. Subclasses supply the band
 * set key, the dynamic data and the control creation.
 */
using System;
using System.Collections.Generic;
using Evvonex.Localization;
using Evvonex.Common;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.Common.Dynamic;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.Presenters.V01
{
    #region BaseDynamicPagePresenter
    public abstract class BaseDynamicPagePresenter : BasePagePresenter
    {
        private bool _disableUpdates;
        /// <summary>
        /// True until the first activation after `DoInitialize`, which skips the refresh because
        /// the controls were just built.
        /// </summary>
        private bool _isFirstUpdate = true;

        #region properties
        protected abstract string BandSetKey { get; }
        #endregion properties

        #region BasePagePresenter Overrides
        protected override void DoInitialize()
        {
            using (Context.ActionManager.GetUndoLock())
            {
                base.DoInitialize();
                CreateDynamicControls();
                _isFirstUpdate = true;

                ISideCoupling sideCoupling = View as ISideCoupling;
                if (sideCoupling != null)
                    sideCoupling.CouplingChanged += OnCouplingChanged;
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Subscribed here and removed in `OnDeactivate`, so only an active page reacts to node
            // changes on the active slot.
            Session.Fitting.Slots.Active.NodeChanged += Slots_NodeChanged;
            if (!_isFirstUpdate)
                RefreshAllDynamicControls();
            _isFirstUpdate = false;
        }

        protected override void OnDeactivate()
        {
            Session.Fitting.Slots.Active.NodeChanged -= Slots_NodeChanged;
            base.OnDeactivate();
        }

        protected override Band CreateBand(IBand blBand, Evvonex.Vcl.Common.Dynamic.Group group, object bandSetKey)
        {
            // Only `ISidesBand` instances yield a band; any other band type gives null.
            if (blBand is ISidesBand)
                return new SidesBand(blBand as ISidesBand, group);

            return null;
        }

        protected virtual Token GetUndoToken(IControl control, Band band, Evvonex.Gui.Common.Dynamic.Group group, Token actionToken, Sides undoSides)
        {
            // The undo token combines the action token, the active slot's name and the sides the
            // undo applies to.
            return UpdateHelper.GetUndoActionToken(actionToken, Session.Fitting.Slots.Active.Data.Name, undoSides);
        }

        protected override void OnDynamicControlChanged(IControl control, Band band, Evvonex.Gui.Common.Dynamic.Group group)
        {
            if (_disableUpdates) return;

            if (!CreatingDynamicControls)
            {
                Context.ShowWaitCursor(true);

                IDynamicData dynamicData = this.DynamicData;

                if (dynamicData != null)
                {
                    SidesBand sidesBand = band as SidesBand;

                    // `band` is cast with `as`, so a band that is not a `SidesBand` leaves
                    // `sidesBand` null here. The indexer gives the side this group edits.
                    Sides side = sidesBand[group];
                    Sides undoSide = side;

                    // Only the undo side widens to `Both` when the band is binaural or coupling is
                    // enabled and checked. The data update below still touches groups of `side`
                    // alone.
                    if (sidesBand.IsBinaural || 
                       (sidesBand.SideCouplingEnabled 
                        && sidesBand.SideCouplingChecked))
                    {
                        undoSide = Sides.Both;
                    }

                    // The scope is null when the group is not undoable or undo is not allowed, and
                    // `using` accepts null. The token name falls back to the page `Title` when the
                    // group has no name.
                    using (ActionManager.UndoableActionScope action = 
                        group.IsUndoable && Context.ActionManager.IsUndoAllowed ?
                        Context.ActionManager.GetUndoableActionScope(GetUndoToken(control, band, group, group.Name ?? Title, undoSide)) :
                        null)
                    {
                        foreach (ISidesBand sidesBnd in dynamicData)
                        {
                            foreach (KeyValuePair<Sides, IGroup> kvp in sidesBnd.Groups)
                            {
                                if (kvp.Key != side)
                                    continue;

                                IGroup dynamicDataGroup = kvp.Value;
                                if (dynamicDataGroup.Id == group.Id)
                                {
                                    if (control is ISelectOne)
                                    {
                                        int selectedIndex = (control as ISelectOne).SelectedIndex;
                                        // A negative selected index clears the selection with a
                                        // null item id.
                                        dynamicDataGroup.SelectedItemId = selectedIndex >= 0 ? group.Items[selectedIndex].Id : (string)null;
                                    }
                                    else if (control is IBool)
                                    {
                                        // Unchecked maps to item 0 and checked to item 1, so the
                                        // group needs at least two items.
                                        dynamicDataGroup.SelectedItemId =
                                            group.Items[(control as IBool).Selected ? 1 : 0].Id;
                                    }
                                }
                                else if (group.GroupTypeString == "SelectManyController")
                                {
                                    // For a select-many controller, each controller item whose
                                    // `Id` matches this data group's `Id` drives that group. The
                                    // item's `OnValue` is located among the data group's items.
                                    foreach (Evvonex.Gui.Common.Dynamic.Item item in group.Items)
                                    {
                                        if (item.Id == dynamicDataGroup.Id)
                                        {
                                            int index;
                                            for (index = 0;
                                                index < dynamicDataGroup.Items.Count && dynamicDataGroup.Items[index].Id != item.OnValue;
                                                index++) { }

                                            if (index >= dynamicDataGroup.Items.Count)
                                                throw new IndexOutOfRangeException(string.Format(
                                                    "BaseDynamicPagePresenter.OnDynamicControlChanged(): OnValue '{0}' not found in '{1}' items!",
                                                    item.OnValue, item.Id));

                                            // For example, if `OnValue` sits at index 0, checked
                                            // selects item 0 and unchecked selects item 1 - 0 = 1.
                                            // If it sits at index 1, unchecked selects item 0.
                                            // This assumes a two-item data group.
                                            dynamicDataGroup.SelectedItemId = dynamicDataGroup.Items[(item.Control as IBool).Selected ? index : 1 - index].Id;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion BasePagePresenter Overrides

        #region Virtual Methods
        protected virtual void SetSideCoupling(bool sideCoupling) { }
        #endregion Virtual Methods

        #region Event Handlers
        protected void OnCouplingChanged(object sender, SideCouplingEventArgs e)
        {
            // Blocks write-back while `SetSideCoupling` updates the controls for the new coupling
            // state.
            _disableUpdates = true;

            ISlotsData slotsData = Session.Fitting.Slots.Data;
            if (slotsData != null)
                slotsData.SidesAreCoupled = e.IsChecked;

            // Called after `SidesAreCoupled` is stored, so overrides see the new value in the
            // slots data.
            SetSideCoupling(e.IsChecked);
            _disableUpdates = false;
        }

        protected virtual void Slots_NodeChanged(object sender, EventArgs e)
        {
            // Runs whenever the active slot's node changes while the page is active, so the
            // controls show that node's data.
            RefreshAllDynamicControls();
        }

        protected virtual List<IBand> GetBusinessLogicBandList()
        {
            IDynamicData dynamicData = this.DynamicData;
            // With no dynamic data, the result is an empty list rather than null.
            List<IBand> blBandList = new List<IBand>();
            if (dynamicData != null)
            {
                foreach (ISidesBand sidesBand in dynamicData)
                    blBandList.Add(sidesBand);
            }

            return blBandList;
        }

        protected void RefreshAllDynamicControls()
        {
            // The coupling handler is detached during the refresh. Otherwise, a coupling control
            // set by the refresh would call `OnCouplingChanged` and write `SidesAreCoupled` back
            // into the slots data.
            ISideCoupling sideCoupling = View as ISideCoupling;
            if (sideCoupling != null)
                sideCoupling.CouplingChanged -= OnCouplingChanged;

            // The flag suppresses `OnDynamicControlChanged` for every control value the refresh
            // assigns.
            _disableUpdates = true;
            RefreshDynamicControls();
            _disableUpdates = false;

            if (sideCoupling != null)
                sideCoupling.CouplingChanged += OnCouplingChanged;
        }

        protected virtual void RefreshDynamicControls()
        {
            // Rebuilds the controls from the subclass's band set key and the current
            // business-logic bands.
            base.RefreshDynamicControls(BandSetKey, GetBusinessLogicBandList());
        }

        #endregion Event Handlers

        #region properties
        protected abstract IDynamicData DynamicData { get; }
        #endregion properties

        #region Abstract Methods
        protected abstract void CreateDynamicControls();
        #endregion Abstract Methods
    }
    #endregion BaseDynamicPagePresenter
}
