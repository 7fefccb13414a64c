/*
 * Builds decision controls from the flow state's decision list and writes the user's choices back
 * into that list. When the state information changes, CreateDynamicControls turns each decision
 * band into a view band through CreateBand. When one of those controls later changes,
 * OnDynamicControlChanged finds the business group with the same id and replaces its selected item
 * ids with the control's current selection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Gui.Common;
using Evvonex.Gui.Common.Dynamic;
using Evvonex.Vcl.Common;
using Group = Evvonex.Vcl.Common.Dynamic.Group;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// A standard Presenter for a Feedback Measurement Presenter
    /// </summary>
    public class FeedbackMeasurement3PagePresenter : BaseFeedbackMeasurementPagePresenter
    {
        /// <summary>
        /// Holds the selection of the multi-select control that changed last.
        /// </summary>
        private ReadOnlyCollection<ISelectItem> _selectedItemList;

        /// <summary>
        /// A null state, or a null or empty decision list, creates no controls here.
        /// </summary>
        protected override void OnStateInformationChanged()
        {
            base.OnStateInformationChanged();
            IFlowInformation newFlowInformation = StateInformation;
            if (newFlowInformation != null)
            {
                List<ISingleGroupBand> decisionList = newFlowInformation.DecisionList;
                if (decisionList != null && decisionList.Count > 0
                    && decisionList.Count > 0)
                {
                    CreateDynamicControls("DecisionListBand", decisionList, "AllFamilies", PageName);
                }
            }
        }

        /// <summary>
        /// Only an ISingleGroupBand becomes a view band, a SingleColumnBand bound to the given
        /// group; any other band type yields null.
        /// </summary>
        protected override Band CreateBand(IBand blBand, Group group, object bandSetKey)
        {
            var flowBand = blBand as ISingleGroupBand;
            if (flowBand != null)
            {
                var columnBand = new Common.Dynamic.SingleColumnBand(flowBand, group);
                return columnBand;
            }
            return null;
        }

        protected override void OnDynamicControlChanged(IControl control, Band band, Common.Dynamic.Group group)
        {
            // Changes raised while the controls are being built are ignored, so that building them
            // writes nothing back into the flow groups.
            if (!CreatingDynamicControls)
            {
                IFlowInformation stateInformation = StateInformation;
                if (stateInformation != null && stateInformation.DecisionList != null)
                {
                    foreach (ISingleGroupBand decisionListBand in stateInformation.DecisionList)
                    {
                        IGroup flowGroup = decisionListBand.Group;
                        // Group ids link the view group to the business group; every decision band
                        // whose group id matches receives the selection.
                        if (flowGroup.Id == group.Id)
                        {
                            var selectMany = control as ISelectMany;
                            if (selectMany != null)
                            {
                                // AllowAllUp is set on the control each time it changes, before
                                // its selection is read.
                                selectMany.AllowAllUp = true;
                                _selectedItemList = selectMany.SelectedItems;
                                var selectedItemIds = new List<string>();
                                foreach (ISelectItem selectItem in _selectedItemList)
                                {
                                    selectedItemIds.Add(selectItem.Id);
                                }
                                // The ids replace the group's selection, in the order of
                                // SelectedItems; for example, items A and C selected give the list
                                // [A, C].
                                flowGroup.SelectedItemIds = selectedItemIds;
                            }
                        }
                    }
                }
            }
        }
    }
}
