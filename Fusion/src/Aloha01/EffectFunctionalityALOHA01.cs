/*
 * Fills a string-keyed table of effects with one EffectInfo per named effect. Each entry records a
 * chip functionality group, an integer slot, an audibility kind and an audible condition. The
 * constructor only passes the caller's dictionary to the base class, so none of these entries
 * exist until Initialize runs. Initialize adds 94 entries in a fixed sequence grouped mostly by
 * functionality, and rethrows any exception raised along the way as an EffectException with a
 * creation-failure status. On success it returns 0; on failure it throws rather than returning a
 * code.
 */
using System;
using System.Collections.Generic;
using Belmerex.Lego2mm2;
using Fusion.Effects;

namespace Fusion.Aloha01
{
    /// <summary>
    /// Supplies the effect table for one chip variant by overriding Initialize of
    /// EffectFunctionalityFusion, and adds no fields or state of its own.
    /// </summary>
    public class EffectFunctionalityALOHA01 : EffectFunctionalityFusion
    {
        /// <summary>
        /// Hands the caller's dictionary to the base constructor unchanged and adds nothing, so the
        /// entries below appear only after Initialize is called.
        /// </summary>
        public EffectFunctionalityALOHA01(Dictionary<string, EffectInfo> effectFunctionality) : base(effectFunctionality)
        {
        }
        /// <summary>
        /// Every entry goes in through Add rather than the indexer, so with the Dictionary type the
        /// constructor receives, a key that is already present throws ArgumentException instead of
        /// being overwritten. A second Initialize on the same table would therefore fail at the
        /// first key, InputSource. Entries added before a failure are not removed, which leaves the
        /// table partly filled.
        /// </summary>
        public override int Initialize()
        {
            try
            {
                // This block assigns PROGRAM slots 0 to 15 in order. The slot numbers are written
                // by hand and do not follow from a line's position, so a new program entry needs a
                // slot chosen explicitly.
                _effectFunctionality.Add("InputSource", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // Compression, MPO, OutputAttenuation and GainRange are the only four entries in
                // the whole table that use FREEZE_GAIN.
                _effectFunctionality.Add("Compression", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 1, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));
                _effectFunctionality.Add("NoiseReduction", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 2, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // InternalNoiseAttenuator is the only entry in the table whose audible condition
                // is FORCE_MODE_CHANGE.
                _effectFunctionality.Add("InternalNoiseAttenuator", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 3, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FORCE_MODE_CHANGE));
                _effectFunctionality.Add("StyleCorrection", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 4, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // GainpathConfiguration is the one entry in the 0 to 15 block marked AUDIBLE_ONLY.
                // Apart from DataRecording, the rest of the block is PERSISTENT_AUDIBLE.
                _effectFunctionality.Add("GainpathConfiguration", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 5, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));
                _effectFunctionality.Add("MPO", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 6, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));
                _effectFunctionality.Add("FeedbackCanceller", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 7, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // DataRecording pairs PERSISTENT_ONLY with NONE. Across the whole table every
                // PERSISTENT_ONLY entry has NONE as its condition, while NONE also appears with
                // PERSISTENT_AUDIBLE and AUDIBLE_ONLY entries.
                _effectFunctionality.Add("DataRecording", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 8, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("EnvironmentDetection", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 9, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                _effectFunctionality.Add("OutputAttenuation", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 10, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));
                _effectFunctionality.Add("VCBasic", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 11, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                _effectFunctionality.Add("BatteryManagement", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 12, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                _effectFunctionality.Add("GainRange", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 13, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));
                _effectFunctionality.Add("LocalControl", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 14, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                _effectFunctionality.Add("Wireless", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 15, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // All nine ACCOUSTICS entries share slot 0, PERSISTENT_ONLY and NONE. Within this
                // group only the key tells them apart.
                _effectFunctionality.Add("SW_Venting", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_Tubing", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_Earhook", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_Earpiece", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_Coupling_Type", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_VentStatus", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_Receiver", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_Reserved1", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_Reserved2", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // The three ENVIRONMENT entries take slots 0, 1 and 3; slot 2 is not assigned in
                // this group.
                _effectFunctionality.Add("CompressionFading", new EffectInfo(eCHIP_FUNCTIONALITY.ENVIRONMENT, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                _effectFunctionality.Add("InputSourceFading", new EffectInfo(eCHIP_FUNCTIONALITY.ENVIRONMENT, 1, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                _effectFunctionality.Add("NoiseReductionFading", new EffectInfo(eCHIP_FUNCTIONALITY.ENVIRONMENT, 3, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // From here on, every GENERAL_PURPOSE entry uses slot 0, and the audibility and
                // condition vary per key.
                _effectFunctionality.Add("DeviceIdentification", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("GMRDetection", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("GMRConnectedstate", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("IndicatorFinalWarning", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("IndicatorPhoneClip", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("IndicatorPreWarning", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("IndicatorProgramChange", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // IndicatorsGlobal is the only Indicator key marked AUDIBLE_ONLY with MUTE. The
                // other Indicator keys are PERSISTENT_ONLY with NONE.
                _effectFunctionality.Add("IndicatorsGlobal", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));
                _effectFunctionality.Add("IndicatorStartup", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("IndicatorVC", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("ToneFrequency", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("ToneLoudness", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
                // WindNoiseDetection sits among the general-purpose lines but is filed under
                // PROGRAM at slot 0 with the same audibility and condition as InputSource. Its
                // group comes from the arguments, not from its place in the list.
                _effectFunctionality.Add("WindNoiseDetection", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                _effectFunctionality.Add("SW_FittingSide", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_Undefined", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_DataInfo", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_ConfirmitySignature", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_FeedbackManagement", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_PinCode", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_HIData", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("BinauralGlobal", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("BinauralGMR", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // BinauralLeftRightSync likewise carries exactly the group, slot and flags of
                // InputSource and WindNoiseDetection, so only the key separates these three.
                _effectFunctionality.Add("BinauralLeftRightSync", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                _effectFunctionality.Add("BinauralMute", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("BinauralProgram", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("BinauralVC", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // DSPURouting and FeedbackCancellerConfiguration join GainpathConfiguration and
                // IndicatorsGlobal as the AUDIBLE_ONLY entries that use MUTE. The remaining
                // AUDIBLE_ONLY entries, GMRConnectedstate and VCConnectedstate, use NONE.
                _effectFunctionality.Add("DSPURouting", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));
                _effectFunctionality.Add("FeedbackCancellerConfiguration", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));
                _effectFunctionality.Add("SW_SignatureValidity", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("BinauralPairing", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("FirmwarePIFCommand", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("LocalControlGlobal", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("PhoneclipPersoanlizerPairing", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("VCConfiguration", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("VCConnectedstate", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_PacketNumber", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_FittingSessionActive", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_VCLock", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_VCMaxRangeFeedback", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_VCRange", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("FirmwareStatus", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // All ALL_PROGRAMS entries use slot 0. Of them, only ProgramAssignment and
                // ProgramSelectionTable are PERSISTENT_AUDIBLE; the rest are PERSISTENT_ONLY.
                _effectFunctionality.Add("ProgramAssignment", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("ProgramSelectionTable", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_FeedbackSecurityLevel", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_FeedbackThresholdSource", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_GainShaper", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_MPOShaper", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_NoiseEffectStates", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_Placeholders", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_ProgramEffectstates", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_ProgramName", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_ProgramTemplate", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_QuietEffectStates", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_BusinessLogicData", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_SoftNoiseManagment", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_SpeechEffectStates", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_SpeechNoiseEffectStates", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_WindEffectStates", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // The DATA_RECORDING group closes the table, and DatarecordingConnectedstate is
                // its only PERSISTENT_AUDIBLE entry. It is separate from the DataRecording key,
                // which lives in the PROGRAM group at slot 8.
                _effectFunctionality.Add("DatarecordingConnectedstate", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_DataloggingLearning", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("SW_DataRecordingStartTime", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("RecordedDataDfc", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("RecordedDataEnv", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("RecordedDataLvc", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("RecordedDataUsg", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                _effectFunctionality.Add("RecordedDataVol", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
            }
            catch (Exception e)
            {
                // Wraps any failure, such as an ArgumentException from a repeated key, in an
                // EffectException. That exception carries ERR_CREATING_EFFECT_FUNTIONALITY_LIST
                // and the original as its inner exception, and its message adds the class name
                // ahead of the inner message.
                throw new EffectException("Error while initializing \"EffectFunctionalityALOHA01\". Reason: " + e.Message, eEFFECT_STATUS.ERR_CREATING_EFFECT_FUNTIONALITY_LIST, e);
            }
            // Reached only when all 94 Add calls succeed; 0 is the only value this method returns.
            return 0;
        }
    }
}
