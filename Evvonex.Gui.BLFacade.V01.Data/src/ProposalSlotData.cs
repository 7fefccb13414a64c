/*
 * Drives the business-layer fine-tuning proposal overview controls for one slot, which is looked
 * up by its slot name. One control is kept for each side that the BL reports as available. The
 * controls are created lazily on the first use of CanApply or Apply, and all of them are disposed
 * together when this object is disposed.
 */
using System.Collections.Generic;
using Evvonex.Basetype;
using Evvonex.Bl.Fitting.Finetuning;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    internal class ProposalSlotData : BaseData, IProposalSlotData
    {
        #region Construction and disposing

        internal ProposalSlotData(V01.SessionNode session, SlotId slotId)
            : base(session)
        {
            SlotId = slotId;
            // The slot name is resolved once here and used for every later lookup of the controls.
            _slotName = ((SlotsData) session.Fitting.Slots.Data).GetSlotName(SlotId);
        }

        protected override void DoDisposeManagedResources()
        {
            if (_blControls != null)
            {
                foreach (var i in _blControls)
                {
                    var control = i.Value;
                    control.Dispose();
                }
                _blControls = null;
            }

            base.DoDisposeManagedResources();
        }

        #endregion // Construction and disposing

        #region IProposalSlotData Members

        public SlotId SlotId { get; private set; }

        /// <summary>
        /// True as soon as any side's control is applicable; false when no control exists.
        /// </summary>
        public bool CanApply
        {
            get
            {
                foreach (var i in BlControls)
                {
                    if (i.Value.IsApplicable())
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Apply is called on every side, even after one fails. The result is true only if all of
        /// them succeed, which includes the case where no controls exist at all.
        /// </summary>
        public bool Apply()
        {
            bool allApplied = true;
            foreach (var i in BlControls)
            {
                if (!i.Value.Apply())
                {
                    allApplied = false;
                }
            }
            return allApplied;
        }

        #endregion IProposalSlotData Members

        private readonly string _slotName;
        private IDictionary<Side, IFineTuningProposalOverviewControl> _blControls;

        #region lower level

        /// <summary>
        /// Simplifies the BL calls by lazy instanciation.
        /// </summary>
        private IEnumerable<KeyValuePair<Side, IFineTuningProposalOverviewControl>> BlControls
        {
            get
            {
                // Sides are checked in Sides.Both order, and a side whose control comes back null
                // is left out. The dictionary is cached even when it is empty, so the lookup is
                // never retried. The side set returned by the BL is disposed once the loop ends.
                if (_blControls == null)
                {
                    _blControls = new Dictionary<Side, IFineTuningProposalOverviewControl>();

                    IFineTuning blFineTuning = SessionData.BlFineTuning;

                    using (var blSides = blFineTuning.GetAvailableSides())
                    {
                        foreach (var side in Sides.Both)
                        {
                            if (blSides.Contains(side))
                            {
                                var blControl = blFineTuning.GetFineTuningProposalOverviewControl(side, _slotName);
                                if (blControl != null)
                                {
                                    _blControls[side] = blControl;
                                }
                            }
                        }
                    }
                }
                return _blControls;
            }
        }
    }

    #endregion lower level
}
