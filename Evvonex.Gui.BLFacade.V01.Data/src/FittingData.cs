/*
 * Holds the GUI's current tuning type. It also decides whether two fitting displays are shown by
 * asking the BL control factory whether the matching control can be created.
 */
using Evvonex.Common;
using Evvonex.Bl.Fitting.Slotconceptcontrol;
using System.Collections.Specialized;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
    internal class FittingData : BaseData, IFittingData
    {
        #region Fields
        /// <summary>
        /// Starts as NonPartialCombos and is kept only in memory; the setter does no checks and
        /// raises no notification.
        /// </summary>
        private TuningType _currentTuningType = TuningType.NonPartialCombos;
        #endregion

        internal FittingData(SessionNode session)
            : base(session)
        {
        }

        #region IFittingData implementation
        /// <summary>
        /// Gets/sets the current tuning type.
        /// </summary>
        public TuningType CurrentTuningType
        {
            get { return _currentTuningType; }
            set { _currentTuningType = value; }
        }

        public bool DisplayFrequencyCompressionVisible
        {
            get
            {
                // The check runs on every read, against a binaural target with an empty slot name
                // collection, and the target is disposed right after.
                using (IControlTarget target = BlControlFactory.CreateBinauralTarget(new StringCollection()))
                {
                    return BlControlFactory.CanCreateControl("FrequencyCompressionControl", target);
                }
            }
        }

        public bool DisplayInstrumentFeaturesVisible
        {
            get
            {
                using (IControlTarget target = BlControlFactory.CreateBinauralTarget(new StringCollection()))
                {
                    return BlControlFactory.CanCreateControl("InstrumentFeaturesControl", target);
                }
            }
        }

        #endregion
    }
}
