/*
 * Fills a name-keyed table that tells the rest of the effect code where each named effect lives on
 * the chip and how changing it behaves. The constructor hands the dictionary to the
 * EffectFunctionalityFusion base, and Initialize then adds one EffectInfo per effect name through
 * the inherited _effectFunctionality field. Each entry pairs an eCHIP_FUNCTIONALITY group and an
 * index with an eAUDIBILITY value, and sometimes an eAUDIBLE_CONDITION. Initialize must run once
 * before the table is read, because an empty table holds no effects, and a second run against the
 * same dictionary fails on the first key already present.
 */
using System;
using System.Collections.Generic;
using Fusion.Effects;

namespace Fusion.Aloha21
{
    /// <summary>
    /// Only Initialize is overridden, so all chip-specific knowledge in this class is the list of
    /// Add calls; any other behaviour comes from EffectFunctionalityFusion.
    /// </summary>
    public class EffectFunctionalityALOHA21 : EffectFunctionalityFusion
    {
        /// <summary>
        /// Adds no entries itself, so the dictionary passed in stays as the caller built it until
        /// Initialize is called.
        /// </summary>
        public  EffectFunctionalityALOHA21(Dictionary<string, EffectInfo> effectFunctionality)
            : base(effectFunctionality) { }

        /// <summary>
        /// Returns 0 when every Add succeeds and reports failure only by throwing, so a caller
        /// never sees any other return value from this override. Entries are appended to whatever
        /// _effectFunctionality already holds, and nothing is cleared first.
        /// </summary>
        public override int Initialize()
        {
            // A single try wraps every Add, so the first failing call stops the rest. Entries
            // added before it stay in the dictionary, because nothing is rolled back. For example,
            // if the third key were already present, InputSource and Compression would remain and
            // every later key would be missing.
            try
            {
                // PROGRAM entries carry a running index in the second argument, counting 0, 1, 2
                // and so on down this block. The name stays the lookup key, and the index is only
                // data stored alongside it.
                _effectFunctionality.Add("InputSource", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));	
                _effectFunctionality.Add("Compression", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 1, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));
	            _effectFunctionality.Add("NoiseReduction", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 2, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                _effectFunctionality.Add("InternalNoiseAttenuator", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 3, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FORCE_MODE_CHANGE));
	            _effectFunctionality.Add("StyleCorrection", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 4, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
	            // Here the index is 5 and the audibility is AUDIBLE_ONLY. It is the one entry in
	            // this PROGRAM run whose audibility differs from the PERSISTENT_AUDIBLE used by
	            // its neighbours that also take an eAUDIBLE_CONDITION.
	            _effectFunctionality.Add("GainpathConfiguration", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 5, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));
	            _effectFunctionality.Add("MPO", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 6, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));
                _effectFunctionality.Add("FeedbackCanceller", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 7, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
	            // Uses the three-argument EffectInfo form, which leaves out the
	            // eAUDIBLE_CONDITION. Within this PROGRAM run, only the PERSISTENT_ONLY entries
	            // use that form.
	            _effectFunctionality.Add("DataRecording", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 8, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("EnvironmentDetection", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 9, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
	            _effectFunctionality.Add("OutputAttenuation", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 10, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));
	            _effectFunctionality.Add("VCBasic", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 11, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
	            _effectFunctionality.Add("BatteryManagement", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 12, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
	            _effectFunctionality.Add("GainRange", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 13, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));
	            _effectFunctionality.Add("LocalControl", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 14, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
	            _effectFunctionality.Add("Wireless", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 15, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
	            _effectFunctionality.Add("StartupDelay", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 16, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("EnhancedLiveMusic", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 16, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
	            _effectFunctionality.Add("TransientNoiseReduction", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 17, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
            	
	            // Every ACCOUSTICS entry uses index 0, so within this group the index cannot tell
	            // entries apart. Code that needs a particular one has to look it up by its key.
	            _effectFunctionality.Add("SW_Venting", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_Tubing", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_Earhook", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_Earpiece", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_Coupling_Type", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_VentStatus", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_Receiver", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_Reserved1", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_Reserved2", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            // The three ENVIRONMENT entries use indices 0, 1 and 3, taken literally from these
	            // calls rather than counted from their position in the list.
	            _effectFunctionality.Add("CompressionFading", new EffectInfo(eCHIP_FUNCTIONALITY.ENVIRONMENT, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
	            _effectFunctionality.Add("InputSourceFading", new EffectInfo(eCHIP_FUNCTIONALITY.ENVIRONMENT, 1, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
	            _effectFunctionality.Add("NoiseReductionFading", new EffectInfo(eCHIP_FUNCTIONALITY.ENVIRONMENT, 3, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
	            // GENERAL_PURPOSE entries from here on all use index 0, and most are
	            // PERSISTENT_ONLY with no audible condition.
	            _effectFunctionality.Add("DeviceIdentification", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("GMRDetection", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            // Uses AUDIBLE_ONLY with the three-argument form, so no eAUDIBLE_CONDITION is
	            // supplied even though the entry is audible-only.
	            _effectFunctionality.Add("GMRConnectedstate", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY));
	            _effectFunctionality.Add("IndicatorFinalWarning", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("IndicatorPhoneClip", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("IndicatorPreWarning", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("IndicatorProgramChange", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            // Unlike the PERSISTENT_ONLY indicator entries around it, this one is AUDIBLE_ONLY
	            // and sets MUTE explicitly.
	            _effectFunctionality.Add("IndicatorsGlobal", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));
	            _effectFunctionality.Add("IndicatorStartup", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("IndicatorVCLimit", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("IndicatorVCClick", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("IndicatorAdaptiveLevel", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("StartupConnectedstate", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            // Uses PERSISTENT_AUDIBLE without an audible condition, which is another
	            // three-argument case, like BinauralGlobal and several ALL_PROGRAMS and
	            // DATA_RECORDING entries below.
	            _effectFunctionality.Add("ToneFrequency", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE));
	            _effectFunctionality.Add("ToneLoudness", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE));
                // Placed among GENERAL_PURPOSE entries but declared as PROGRAM with index 0. The
                // first constructor argument decides the group, and the position in this list does
                // not, since a Dictionary keeps no meaning in the order of Add calls.
                _effectFunctionality.Add("WindNoiseDetection", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
	            _effectFunctionality.Add("SW_FittingSide", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_DataInfo", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_ConfirmitySignature", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_FeedbackManagement", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_PinCode", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_HIData", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("BinauralGlobal", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE));
	            _effectFunctionality.Add("BinauralGMR", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            // Also declared PROGRAM with index 0 and MUTE, despite sitting among the binaural
	            // GENERAL_PURPOSE entries.
	            _effectFunctionality.Add("BinauralLeftRightSync", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
	            _effectFunctionality.Add("BinauralMute", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("BinauralProgram", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("BinauralVC", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            // DSPURouting and the next entry are the GENERAL_PURPOSE entries in this stretch
	            // that are AUDIBLE_ONLY with MUTE.
	            _effectFunctionality.Add("DSPURouting", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));
	            _effectFunctionality.Add("FeedbackCancellerConfiguration", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));
	            _effectFunctionality.Add("SW_SignatureValidity", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("BinauralPairing", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE));
	            _effectFunctionality.Add("FirmwarePIFCommand", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("LocalControlGlobal", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("PhoneclipPersoanlizerPairing", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE));
	            _effectFunctionality.Add("VCConfiguration", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("VCConnectedstate", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY));
	            _effectFunctionality.Add("SW_PacketNumber", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_FittingSessionActive", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_VCLock", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_VCMaxRangeFeedback", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_VCRange", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("FirmwareStatus", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("SW_Versioning", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("EnhancedLiveMusicBasic", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("ResidentSerialNumber", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));
	            _effectFunctionality.Add("BinauralToneDetector", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY));	
                // ALL_PROGRAMS entries all use index 0. The first two are PERSISTENT_AUDIBLE and
                // the rest are PERSISTENT_ONLY, none with an audible condition.
                _effectFunctionality.Add("ProgramAssignment", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_AUDIBLE));
                _effectFunctionality.Add("ProgramSelectionTable", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_AUDIBLE));
                _effectFunctionality.Add("SW_FeedbackSecurityLevel", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY));
                _effectFunctionality.Add("SW_FeedbackThresholdSource", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY));
                _effectFunctionality.Add("SW_GainShaper", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY));
                _effectFunctionality.Add("SW_MPOShaper", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY));
                _effectFunctionality.Add("SW_Placeholders", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY));
                _effectFunctionality.Add("SW_ProgramTemplate", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY));
                _effectFunctionality.Add("SW_BusinessLogicData", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY));
                _effectFunctionality.Add("SW_SoftNoiseManagment", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY));
                // DATA_RECORDING entries also use index 0. The two leading ones are
                // PERSISTENT_AUDIBLE, and the remainder, including the RecordedData entries, are
                // PERSISTENT_ONLY.
                _effectFunctionality.Add("DatarecordingMasterID", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_AUDIBLE));
                _effectFunctionality.Add("DatarecordingConnectedstate", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_AUDIBLE));	
                _effectFunctionality.Add("SW_DataloggingLearning", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY));
                _effectFunctionality.Add("SW_DataRecordingStartTime", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY));
                _effectFunctionality.Add("RecordedDataDfc", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY));
                _effectFunctionality.Add("RecordedDataEnv", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY));
                _effectFunctionality.Add("RecordedDataLvc", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY));
                _effectFunctionality.Add("RecordedDataUsg", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY));
                // This is the last Add. Once it returns, the try block completes and control
                // reaches the return below.
                _effectFunctionality.Add("RecordedDataVol", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY));
            }
            catch (Exception e)
            {
                // Any exception from the block becomes an EffectException that carries the
                // ERR_CREATING_EFFECT_FUNTIONALITY_LIST status and keeps the original as the inner
                // exception. A duplicate key makes Dictionary.Add throw ArgumentException, which
                // then surfaces here with that exception's message appended after "Reason: ".
                throw new EffectException("Error while initializing \"EffectFunctionalityALOHA21\". Reason: " + e.Message, eEFFECT_STATUS.ERR_CREATING_EFFECT_FUNTIONALITY_LIST, e);
            }

            // Reached only when all entries were added, which is why success is reported with a
            // fixed 0 rather than a count or a status value.
            return 0;
        }
    }
}
