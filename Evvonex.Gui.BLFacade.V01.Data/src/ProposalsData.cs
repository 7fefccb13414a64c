/*
 * Lists the slot ids for which the fine-tuning service offers proposals, mapping each service slot
 * name to a SlotId through the session's SlotsData. The id list and the service reference are each
 * fetched on first use and kept for the life of the instance; nothing here refreshes them.
 */
using System.Collections.Generic;
using Evvonex.Bl.Fitting.Finetuning;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    internal class ProposalsData : BaseData, IProposalsData
    {
        private readonly SlotsData _slotsData;

        private IFineTuning _blFineTuning;

        private IList<SlotId> _slotIds;


        internal ProposalsData(SessionNode session)
            : base(session)
        {
            _slotsData = (SlotsData)session.Fitting.Slots.Data;
        }


        public IList<SlotId> SlotIds
        {
            get
            {
                if (_slotIds == null)
                {
                    _slotIds = new List<SlotId>();
                    // The ids keep the order in which the service returns the slot names.
                    foreach (string s in BlFineTuning.GetAvailableSlotIds())
                    {
                        _slotIds.Add(_slotsData.GetSlotId(s));
                    }
                }
                return _slotIds;
            }
        }

        private IFineTuning BlFineTuning
        {
            get
            {
                if (_blFineTuning == null)
                {
                    _blFineTuning = SessionData.BlFineTuning;
                }
                return _blFineTuning;
            }
        }
    }
}
