using Belmerex.Lego2mm2;
using Fusion.Effects;
using Evvonex.Common;

namespace Fusion
{
    /// <summary>
    /// Base class for data recording.
    /// Should be derived to fit each chip family alone
    /// </summary>
    public abstract class DataRecording : ChipFunctionality, IDataRecording
    {
        /// <summary>
        /// Tags this functionality as data recording so it can be looked up by function ID.
        /// </summary>
        public DataRecording(FusionChip fusionChip)
            : base(fusionChip)
        {
            FunctionID = eCHIP_FUNCTIONALITY.DATA_RECORDING;
        }
        
        /// <summary>
        /// Clear all recorded data
        /// </summary>
        /// <param name="repairCRC">True to repair CRC otherwise false.</param>
        public virtual void ClearAllRecordedData(bool repairCRC)
        {
            // The repair variant is requested only when the caller asks for a CRC repair.
            // Otherwise a plain reset is sent.
            eRESET_RECORDED_DATA_TYPE value = eRESET_RECORDED_DATA_TYPE.RESET;
            if (repairCRC)
                value = eRESET_RECORDED_DATA_TYPE.RESET_REPAIR;
            m_fusionChip.PIFCommands.ResetRecordedData(value);
        }

    }
}
