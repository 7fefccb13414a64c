/*
 * Presents the fine-tuning proposals for one slot on one side to the GUI, wrapping the
 * business-layer fine-tuning service and its per-slot overview control. The constructor looks up
 * the slot's name once and fetches the overview control once; that name then keys every later
 * service query. Proposal items, change messages and the two delta matrices are built on first
 * read and cached. The control's three change events all clear the message and matrix caches and
 * call RaiseChanged, while the item list stays cached until disposal. Disposal unhooks the events
 * before it releases the control and each wrapped item.
 */
using System;
using System.Collections.Generic;
using Evvonex.Basetype;
using Evvonex.Bl.Fitting.Finetuning;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol;
using Evvonex.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    internal class ProposalSlotSideData : BaseData, IProposalSlotSideData
    {
        private readonly string _slotName;

        /// <summary>
        /// Built on the first read of Items and kept until disposal; each entry owns and disposes
        /// its proposal and that proposal's control.
        /// </summary>
        private IList<IProposalItem> _blItems;
        /// <summary>
        /// May be null when the service returns no overview control. In that case no events are
        /// hooked, and ChangeMessages, MpoDeltas and ResponseDeltas return null.
        /// </summary>
        private IFineTuningProposalOverviewControl _blControl;

        private IList<Token> _changeMessages;

        /// <summary>
        /// Caches for the two delta matrices; BlControl_Changed resets them to null so that the
        /// next read fetches them again.
        /// </summary>
        private Matrix<int> _mpoDeltas;
        private Matrix<int> _responseDeltas;


        public ProposalSlotSideData(SessionNode session, SlotId slotId, Side side)
            : base(session)
        {
            SlotId = slotId;
            Side = side;

            _slotName = ((SlotsData)session.Fitting.Slots.Data).GetSlotName(SlotId);
            _blControl = SessionData.BlFineTuning.GetFineTuningProposalOverviewControl(Side, _slotName);
            if (_blControl != null)
            {
                _blControl.ChangeMessagesChanged += BlControl_Changed;
                _blControl.GainChangeMatrixChanged += BlControl_Changed;
                _blControl.MpoChangeMatrixChanged += BlControl_Changed;
            }
        }


        protected override void DoDisposeManagedResources()
        {
            // Handlers are removed before DisposeSafely releases the control, so no control event
            // reaches this instance after it is disposed.
            if (_blControl != null)
            {
                _blControl.ChangeMessagesChanged -= BlControl_Changed;
                _blControl.GainChangeMatrixChanged -= BlControl_Changed;
                _blControl.MpoChangeMatrixChanged -= BlControl_Changed;
                DisposeSafely(ref _blControl);
            }

            // Each wrapped item disposes its own proposal and control. Setting the list to null
            // means a later Items read would build a new list.
            if (_blItems != null)
            {
                foreach (IProposalItem blItem in _blItems)
                {
                    blItem.Dispose();
                }
                _blItems = null;
            }

            base.DoDisposeManagedResources();
        }


        public SlotId SlotId { get; private set; }

        public Side Side { get; private set; }

        public bool HasData
        {
            get
            {
                IFineTuning blItem = SessionData.BlFineTuning;

                // The sides collection is disposed by the using block once the check returns.
                using (ISides blSides = blItem.GetAvailableSides())
                {
                    // The three checks short-circuit from left to right: the side must be
                    // available, the side must have proposals, and then this slot on that side
                    // must have proposals.
                    return blSides.Contains(Side) &&
                        blItem.HasFineTuningProposals1(Side) &&
                        blItem.HasFineTuningProposals2(Side, _slotName);
                }
            }
        }

        public Token? ReasonForNoDataAvailable
        {
            get
            {
                IFineTuning blItem = SessionData.BlFineTuning;
                // If the side has no proposals but the service gives no reason string, the code
                // falls through to the slot-level check. Null comes back when the slot-level check
                // passes and no side-level reason was returned.
                if (!blItem.HasFineTuningProposals1(Side))
                {
                    {
                        string blToken = blItem.GetReasonForNoFineTuningProposals1(Side);
                        if (blToken != null)
                        {
                            return TranslationHelper.GetToken(blToken);
                        }
                    }
                }
                if (!blItem.HasFineTuningProposals2(Side, _slotName))
                {
                    return TranslationHelper.GetToken(blItem.GetReasonForNoFineTuningProposals2(Side, _slotName));
                }
                return null;
            }
        }

        public IList<IProposalItem> Items
        {
            get
            {
                if (_blItems == null)
                {
                    _blItems = new List<IProposalItem>();
                    IFineTuning blItem = SessionData.BlFineTuning;
                    // The count is read once into i before the loop, and j walks the indices from
                    // 0 to count-1. A count of 3 wraps proposals 0, 1 and 2; a count of zero
                    // leaves an empty list.
                    for (int i = blItem.GetFineTuningProposalCount(Side, _slotName), j = 0; j < i; j++)
                    {
                        var item = new ProposalItem(blItem.GetFineTuningProposal(Side, _slotName, j));
                        _blItems.Add(item);
                    }
                }
                return _blItems;
            }
        }

        public IList<Token> ChangeMessages
        {
            get
            {
                // Each message string from the control becomes a Token. The list is kept until the
                // next control event clears it.
                if ((_changeMessages == null) && (_blControl != null))
                {
                    _changeMessages = new List<Token>();
                    foreach (string blToken in _blControl.GetEffectChangeMessages())
                    {
                        _changeMessages.Add(TranslationHelper.GetToken(blToken));
                    }
                }
                return _changeMessages;
            }
        }

        public Matrix<int> MpoDeltas
        {
            get
            {
                if ((_mpoDeltas == null) && (_blControl != null))
                {
                    // The business-layer matrix is disposed by the using block after conversion.
                    // When the control returns no matrix, a new matrix with fixed dimensions
                    // stands in, so callers still get a value.
                    using (IIntegerMatrix blItem = _blControl.GetMpoChangeMatrix())
                    {
                        if (blItem != null)
                        {
                            _mpoDeltas = TuningGridData.GetFacadeFromBL(blItem, "MpoChangeMatrix");
                        }
                        else
                        {
                            _mpoDeltas = new Matrix<int>(1, 10);
                        }
                    }
                }
                return _mpoDeltas;
            }
        }

        public Matrix<int> ResponseDeltas
        {
            get
            {
                if ((_responseDeltas == null) && (_blControl != null))
                {
                    // Follows the same pattern as MpoDeltas, using the gain change matrix and its
                    // own fixed fallback dimensions.
                    using (IIntegerMatrix blItem = _blControl.GetGainChangeMatrix())
                    {
                        if (blItem != null)
                        {
                            _responseDeltas = TuningGridData.GetFacadeFromBL(blItem, "GainChangeMatrix");
                        }
                        else
                        {
                            _responseDeltas = new Matrix<int>(3, 10);
                        }
                    }
                }
                return _responseDeltas;
            }
        }


        /// <summary>
        /// One handler serves all three control events. The caches are cleared first so that
        /// listeners reacting to RaiseChanged read fresh data; Items is left untouched.
        /// </summary>
        private void BlControl_Changed(object sender, EventArgs e)
        {
            _changeMessages = null;
            _mpoDeltas = null;
            _responseDeltas = null;
            using (GetUpdater())
            {
                RaiseChanged();
            }
        }


        /// <summary>
        /// Wraps one proposal together with the control fetched from it at construction; the
        /// wrapper owns both and releases them in Dispose.
        /// </summary>
        private class ProposalItem : IProposalItem
        {
            private IFineTuningProposal _blItem;
            private IFineTuningProposalControl _blControl;

            public ProposalItem(IFineTuningProposal blItem)
            {
                _blItem = blItem;
                _blControl = _blItem.GetFineTuningProposalControl();
            }


            public void Dispose()
            {
                DisposeSafely(ref _blItem);
                DisposeSafely(ref _blControl);
            }

            public FineTuningProposalType Type
            {
                get { return _blItem.GetProposalType(); }
            }

            public Token Message
            {
                get { return TranslationHelper.GetToken(_blItem.GetMessage()); }
            }

            /// <summary>
            /// Enabled and Checked query the control on every read, so they show its current state
            /// without caching.
            /// </summary>
            public bool Enabled
            {
                get { return _blControl.IsApplicable(); }
            }

            public bool Checked
            {
                get { return _blControl.IsSelected(); }
                // A failed Select is logged with the proposal's type, message, slot and side but
                // is not thrown; afterwards the getter reports whatever state the control holds.
                set
                {
                    if (!_blControl.Select(value))
                    {
                        Log.Error("ProposalSlotSideData.ProposalItem: Select() failed on control ({0}, {1}, {2}/{3})!",
                            _blItem.GetProposalType(),
                            _blItem.GetMessage(),
                            _blItem.GetSlotId(),
                            _blItem.GetSide());
                    }
                }
            }
        }
    }
}
