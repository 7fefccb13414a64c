/*
 * Builds the ALOHA02 table of effect descriptors, mapping each string key to an EffectInfo made
 * from four values: a functionality group, a small index, an audibility value and an
 * audible-condition value. The constructor only passes the caller's dictionary to the base class.
 * The entries themselves are added when Initialize runs, so nothing of this class's list is
 * present before that call. Initialize adds the whole fixed list inside one try block and returns
 * 0 when it finishes. Any exception from an EffectInfo constructor or an Add call is rethrown as
 * an EffectException that keeps the original as its inner exception.
 */
using System;
using System.Collections.Generic;

namespace Fusion.Aloha02
{
    /// <summary>
    /// Adds no fields of its own. _effectFunctionality is not declared here, so it comes from
    /// EffectFunctionalityFusion. What this class contributes is only the fixed set of keys and
    /// EffectInfo values written out in Initialize.
    /// </summary>
    public class EffectFunctionalityALOHA02 : Fusion.Effects.EffectFunctionalityFusion
    {
        /// <summary>
        /// Hands the caller's dictionary to the base constructor without checking it and without
        /// adding anything. The ALOHA02 entries appear only after Initialize has been called.
        /// </summary>
        public EffectFunctionalityALOHA02(Dictionary<string, Fusion.Effects.EffectInfo> effectFunctionality)
            : base(effectFunctionality)
        {
        }
        /// <summary>
        /// Has one result, 0, returned after every Add has succeeded. Failure never returns a value
        /// and always leaves through the throw in the catch block. If the table has Dictionary
        /// semantics, a second call on the same table fails at the very first Add ("InputSource"),
        /// because Dictionary.Add rejects a key that is already present.
        /// </summary>
        public override int Initialize()
        {
            // A single try covers every Add, and nothing is undone on failure. If, say, the
            // twentieth Add throws, the nineteen entries before it stay in the table, and the
            // caller gets an EffectException while the table is only partly filled.
            try
            {
                // PROGRAM:FUNCTIONALITY_GROUP
                _effectFunctionality.Add("InputSource", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                // The PROGRAM entries in this run carry indices in the order written, from
                // InputSource at 0 to EnhancedLiveMusic at 16, with no gaps or repeats inside the
                // run. Compression is one of four PROGRAM entries here paired with FREEZE_GAIN;
                // the others are MPO, OutputAttenuation and GainRange.
                _effectFunctionality.Add("Compression", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 1, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                _effectFunctionality.Add("NoiseReduction", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 2, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                // InternalNoiseAttenuator is the only entry in the whole table whose audible
                // condition is FORCE_MODE_CHANGE. Every other entry uses MUTE, FREEZE_GAIN or
                // NONE.
                _effectFunctionality.Add("InternalNoiseAttenuator", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 3, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FORCE_MODE_CHANGE));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                _effectFunctionality.Add("StyleCorrection", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 4, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                // GainpathConfiguration is the only entry in the indexed PROGRAM run with
                // AUDIBLE_ONLY instead of PERSISTENT_AUDIBLE. It keeps MUTE as its condition.
                _effectFunctionality.Add("GainpathConfiguration", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 5, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                // Worked example: a lookup of "MPO" in the filled table gives an EffectInfo built
                // from PROGRAM, 6, PERSISTENT_AUDIBLE and FREEZE_GAIN. This is the same
                // combination as OutputAttenuation and GainRange, except for the index.
                _effectFunctionality.Add("MPO", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 6, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                _effectFunctionality.Add("FeedbackCanceller", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 7, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                // DataRecording is the one PERSISTENT_ONLY entry in the indexed PROGRAM run. Like
                // every PERSISTENT_ONLY entry in this table, it is paired with NONE. The key is
                // distinct from the DATA_RECORDING group keys further down, such as
                // "DatarecordingConnectedstate".
                _effectFunctionality.Add("DataRecording", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 8, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                _effectFunctionality.Add("EnvironmentDetection", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 9, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                _effectFunctionality.Add("OutputAttenuation", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 10, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                _effectFunctionality.Add("VCBasic", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 11, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                _effectFunctionality.Add("BatteryManagement", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 12, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                _effectFunctionality.Add("GainRange", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 13, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                _effectFunctionality.Add("LocalControl", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 14, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                _effectFunctionality.Add("Wireless", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 15, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                _effectFunctionality.Add("EnhancedLiveMusic", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 16, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                // ACCOUSTICS:FUNCTIONALITY_GROUP
                _effectFunctionality.Add("SW_Venting", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // ACCOUSTICS:FUNCTIONALITY_ACCOUSTICS1
                // Every ACCOUSTICS entry uses index 0 and the pair PERSISTENT_ONLY with NONE.
                // Within this group the entries differ only by their key string, so group plus
                // index does not tell them apart.
                _effectFunctionality.Add("SW_Tubing", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // ACCOUSTICS:FUNCTIONALITY_ACCOUSTICS1
                _effectFunctionality.Add("SW_Earhook", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // ACCOUSTICS:FUNCTIONALITY_ACCOUSTICS1
                _effectFunctionality.Add("SW_Earpiece", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // ACCOUSTICS:FUNCTIONALITY_ACCOUSTICS1
                _effectFunctionality.Add("SW_Coupling_Type", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // ACCOUSTICS:FUNCTIONALITY_ACCOUSTICS1
                _effectFunctionality.Add("SW_VentStatus", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // ACCOUSTICS:FUNCTIONALITY_ACCOUSTICS1
                _effectFunctionality.Add("SW_Receiver", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // ACCOUSTICS:FUNCTIONALITY_ACCOUSTICS1
                _effectFunctionality.Add("SW_Reserved1", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // ACCOUSTICS:FUNCTIONALITY_ACCOUSTICS1
                _effectFunctionality.Add("SW_Reserved2", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // ACCOUSTICS:FUNCTIONALITY_ACCOUSTICS1
                // ENVIRONMENT:FUNCTIONALITY_GROUP
                _effectFunctionality.Add("CompressionFading", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ENVIRONMENT, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));   // ENVIRONMENT:FUNCTIONALITY_ENVIRONMENT1
                // The ENVIRONMENT indices run 0, 1, 3 for CompressionFading, InputSourceFading and
                // NoiseReductionFading. No ENVIRONMENT entry in this method uses index 2.
                _effectFunctionality.Add("InputSourceFading", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ENVIRONMENT, 1, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));   // ENVIRONMENT:FUNCTIONALITY_ENVIRONMENT1
                _effectFunctionality.Add("NoiseReductionFading", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ENVIRONMENT, 3, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));   // ENVIRONMENT:FUNCTIONALITY_ENVIRONMENT1
                // GENERAL_PURPOSE:FUNCTIONALITY_GROUP
                _effectFunctionality.Add("DeviceIdentification", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                // All GENERAL_PURPOSE entries in this method are created with index 0. Between
                // them, only the audibility and the condition vary.
                _effectFunctionality.Add("GMRDetection", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                // GMRConnectedstate and VCConnectedstate are the only AUDIBLE_ONLY entries whose
                // condition is NONE. The other four AUDIBLE_ONLY entries (GainpathConfiguration,
                // IndicatorsGlobal, DSPURouting, FeedbackCancellerConfiguration) use MUTE.
                _effectFunctionality.Add("GMRConnectedstate", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("IndicatorFinalWarning", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("IndicatorPhoneClip", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("IndicatorPreWarning", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("IndicatorProgramChange", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                // Unlike the Indicator keys around it, which are PERSISTENT_ONLY with NONE,
                // IndicatorsGlobal is AUDIBLE_ONLY with MUTE.
                _effectFunctionality.Add("IndicatorsGlobal", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("IndicatorStartup", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("IndicatorVC", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                // ToneFrequency and ToneLoudness are PERSISTENT_AUDIBLE but paired with NONE. So
                // in this table PERSISTENT_AUDIBLE does not imply a MUTE or FREEZE_GAIN condition,
                // and the two arguments have to be read separately.
                _effectFunctionality.Add("ToneFrequency", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("ToneLoudness", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                // PROGRAM:FUNCTIONALITY_GROUP
                _effectFunctionality.Add("WindNoiseDetection", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                // GENERAL_PURPOSE:FUNCTIONALITY_GROUP
                _effectFunctionality.Add("SW_FittingSide", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                // The group comments above the blocks are only markers. The group stored for a key
                // is the eCHIP_FUNCTIONALITY argument, and that argument is what has to change if
                // an entry moves to another group.
                _effectFunctionality.Add("SW_DataInfo", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("SW_ConfirmitySignature", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("SW_FeedbackManagement", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("SW_PinCode", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("SW_HIData", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                // Among the Binaural keys, BinauralGlobal and BinauralPairing are
                // PERSISTENT_AUDIBLE with NONE, and BinauralLeftRightSync is a PROGRAM entry. The
                // rest (BinauralGMR, BinauralMute, BinauralProgram, BinauralVC,
                // BinauralToneDetector) are PERSISTENT_ONLY with NONE.
                _effectFunctionality.Add("BinauralGlobal", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("BinauralGMR", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                // Although it sits among GENERAL_PURPOSE keys, this entry is declared PROGRAM with
                // index 0 and MUTE, as is WindNoiseDetection above. Both share PROGRAM index 0
                // with InputSource, so a group and index pair can belong to more than one key
                // here.
                _effectFunctionality.Add("BinauralLeftRightSync", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));   // PROGRAM:FUNCTIONALITY_PROGRAM1
                _effectFunctionality.Add("BinauralMute", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("BinauralProgram", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("BinauralVC", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                // DSPURouting and the FeedbackCancellerConfiguration entry after it use
                // AUDIBLE_ONLY with MUTE. This is the same combination as GainpathConfiguration
                // and IndicatorsGlobal.
                _effectFunctionality.Add("DSPURouting", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("FeedbackCancellerConfiguration", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("SW_SignatureValidity", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("BinauralPairing", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("FirmwarePIFCommand", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("LocalControlGlobal", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                // Keys are stored exactly as written, including spellings such as
                // "PhoneclipPersoanlizerPairing" and "SW_SoftNoiseManagment". Under the default
                // string comparison, a lookup must use this exact text to find the entry.
                _effectFunctionality.Add("PhoneclipPersoanlizerPairing", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("VCConfiguration", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                // VCConnectedstate is AUDIBLE_ONLY with NONE, matching GMRConnectedstate. The VC
                // keys that follow (SW_VCLock, SW_VCMaxRangeFeedback, SW_VCRange) are
                // PERSISTENT_ONLY with NONE.
                _effectFunctionality.Add("VCConnectedstate", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("SW_PacketNumber", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("SW_FittingSessionActive", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("SW_VCLock", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("SW_VCMaxRangeFeedback", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("SW_VCRange", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("FirmwareStatus", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("EnhancedLiveMusicBasic", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                _effectFunctionality.Add("ResidentSerialNumber", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                // This is the last GENERAL_PURPOSE entry. From here on, each entry in a block uses
                // the group named by its marker comment.
                _effectFunctionality.Add("BinauralToneDetector", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // GENERAL_PURPOSE:FUNCTIONALITY_GENERAL_PURPOSE1
                // ALL_PROGRAMS:FUNCTIONALITY_GROUP
                _effectFunctionality.Add("ProgramAssignment", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));   // ALL_PROGRAMS:FUNCTIONALITY_ALL_PROGRAMS1
                // In ALL_PROGRAMS, only ProgramAssignment and ProgramSelectionTable are
                // PERSISTENT_AUDIBLE, while the SW_ keys are PERSISTENT_ONLY. Every ALL_PROGRAMS
                // entry has index 0 and condition NONE, and none uses MUTE or FREEZE_GAIN.
                _effectFunctionality.Add("ProgramSelectionTable", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));   // ALL_PROGRAMS:FUNCTIONALITY_ALL_PROGRAMS1
                _effectFunctionality.Add("SW_FeedbackSecurityLevel", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // ALL_PROGRAMS:FUNCTIONALITY_ALL_PROGRAMS1
                _effectFunctionality.Add("SW_FeedbackThresholdSource", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // ALL_PROGRAMS:FUNCTIONALITY_ALL_PROGRAMS1
                _effectFunctionality.Add("SW_GainShaper", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // ALL_PROGRAMS:FUNCTIONALITY_ALL_PROGRAMS1
                _effectFunctionality.Add("SW_MPOShaper", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // ALL_PROGRAMS:FUNCTIONALITY_ALL_PROGRAMS1
                _effectFunctionality.Add("SW_Placeholders", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // ALL_PROGRAMS:FUNCTIONALITY_ALL_PROGRAMS1
                _effectFunctionality.Add("SW_ProgramTemplate", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // ALL_PROGRAMS:FUNCTIONALITY_ALL_PROGRAMS1
                _effectFunctionality.Add("SW_BusinessLogicData", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // ALL_PROGRAMS:FUNCTIONALITY_ALL_PROGRAMS1
                _effectFunctionality.Add("SW_SoftNoiseManagment", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // ALL_PROGRAMS:FUNCTIONALITY_ALL_PROGRAMS1
                // DATA_RECORDING:FUNCTIONALITY_GROUP
                _effectFunctionality.Add("DatarecordingConnectedstate", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));   // DATA_RECORDING:FUNCTIONALITY_DATA_RECORDING1
                // In DATA_RECORDING, only DatarecordingConnectedstate is PERSISTENT_AUDIBLE. The
                // other keys, including the RecordedData entries, are PERSISTENT_ONLY. All of them
                // use index 0 and condition NONE.
                _effectFunctionality.Add("SW_DataloggingLearning", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // DATA_RECORDING:FUNCTIONALITY_DATA_RECORDING1
                _effectFunctionality.Add("SW_DataRecordingStartTime", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // DATA_RECORDING:FUNCTIONALITY_DATA_RECORDING1
                _effectFunctionality.Add("RecordedDataDfc", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // DATA_RECORDING:FUNCTIONALITY_DATA_RECORDING1
                _effectFunctionality.Add("RecordedDataEnv", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // DATA_RECORDING:FUNCTIONALITY_DATA_RECORDING1
                _effectFunctionality.Add("RecordedDataLvc", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // DATA_RECORDING:FUNCTIONALITY_DATA_RECORDING1
                _effectFunctionality.Add("RecordedDataUsg", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // DATA_RECORDING:FUNCTIONALITY_DATA_RECORDING1
                // A new entry can be appended anywhere in the try block, but its key must not
                // appear elsewhere in this method. With Dictionary semantics a repeated key makes
                // Add throw, and the whole of Initialize then ends in the catch below, after the
                // earlier entries have already been added.
                _effectFunctionality.Add("RecordedDataVol", new Fusion.Effects.EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));   // DATA_RECORDING:FUNCTIONALITY_DATA_RECORDING1
            }
            catch (Exception e)
            {
                // Every failure is turned into an EffectException with status
                // ERR_CREATING_EFFECT_FUNTIONALITY_LIST. The message names the class and appends
                // the original message, and e is kept as the inner exception so its type and stack
                // trace stay available. Even an exception that is already an EffectException is
                // wrapped again.
                throw new EffectException("Error while initializing \"EffectFunctionalityALOHA02\". Reason: " + e.Message, eEFFECT_STATUS.ERR_CREATING_EFFECT_FUNTIONALITY_LIST, e);
            }
            // This is reached only when every Add has succeeded. The return value is therefore
            // always 0, and callers learn of failure from the exception, not from this value.
            return 0;
        }
    }
}
