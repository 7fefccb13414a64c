/*
 * Fills a name-keyed table that describes each effect for this device family. Each name maps to an
 * EffectInfo built from a chip functionality group (PROGRAM, ACCOUSTICS, ENVIRONMENT,
 * GENERAL_PURPOSE, ALL_PROGRAMS or DATA_RECORDING), an integer, an audibility class and an audible
 * condition. The constructor only hands the caller's dictionary to EffectFunctionalityFusion and
 * adds no entries. Initialize adds every entry in one pass, so it must run before any lookup can
 * find these names. Initialize can succeed only once per table, because a repeated key makes
 * Dictionary.Add throw. Any such failure leaves the method as an EffectException, never as a
 * non-zero return value.
 */
using System;
using Fusion.Effects;

namespace Fusion.Aloha22
{
    /// <summary>
    /// Declares no fields of its own. Initialize writes only into the inherited
    /// _effectFunctionality collection, so where the table lives and how long it lasts are decided
    /// by the base class.
    /// </summary>
    public class EffectFunctionalityALOHA22 : EffectFunctionalityFusion
    {
        /// <summary>
        /// Only forwards the dictionary to the base constructor. Nothing from this class is
        /// registered until Initialize is called.
        /// </summary>
        public EffectFunctionalityALOHA22(System.Collections.Generic.Dictionary<string, EffectInfo> effectFunctionality) : base(effectFunctionality)
        {
        }


        /// <summary>
        /// Builds one EffectInfo per name and inserts it with Dictionary.Add, in source order. Add
        /// rejects a key that is already present. A second call therefore fails on the very first
        /// key, "InputSource", unless the table was emptied in between. Insertion order does not
        /// affect lookups; an entry is found only by its exact key string. The method returns 0 on
        /// success, and callers learn of failure only through the exception.
        /// </summary>
        public override int Initialize()
        {
            // The try block covers every Add, including those after the #endregion marker, so a
            // failure anywhere is reported the same way. Entries added before the failing one are
            // not removed, which leaves the table partly filled after an exception.
            try
            {
                #region InitializeEffectFunctionality
                // 22-Sep-2011 : /Program /01_InputSource 
                _effectFunctionality.Add("InputSource", new EffectInfo( // InputSource
                  eCHIP_FUNCTIONALITY.PROGRAM, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // 22-Sep-2011 : /Program /02_Compression 
                _effectFunctionality.Add("Compression", new EffectInfo( // Compression
                  eCHIP_FUNCTIONALITY.PROGRAM, 1, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));
                // 22-Sep-2011 : /Program /03_NoiseReduction 
                _effectFunctionality.Add("NoiseReduction", new EffectInfo( // NoiseReduction
                  eCHIP_FUNCTIONALITY.PROGRAM, 2, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // 22-Sep-2011 : /Program /04_InternalNoiseAttenuator 
                _effectFunctionality.Add("InternalNoiseAttenuator", new EffectInfo( // InternalNoiseAttenuator
                  eCHIP_FUNCTIONALITY.PROGRAM, 3, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FORCE_MODE_CHANGE));
                // 22-Sep-2011 : /Program /05_Rein 
                _effectFunctionality.Add("StyleCorrection", new EffectInfo( // StyleCorrection
                  eCHIP_FUNCTIONALITY.PROGRAM, 4, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // 22-Sep-2011 : /Program /06_GainpathConfiguration 
                _effectFunctionality.Add("GainpathConfiguration", new EffectInfo( // GainpathConfiguration
                  eCHIP_FUNCTIONALITY.PROGRAM, 5, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));
                // 22-Sep-2011 : /Program /07_MPO 
                _effectFunctionality.Add("MPO", new EffectInfo( // MPO
                  eCHIP_FUNCTIONALITY.PROGRAM, 6, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));
                // 22-Sep-2011 : /Program /08_FeedbackCanceller 
                _effectFunctionality.Add("FeedbackCanceller", new EffectInfo( // FeedbackCanceller
                  eCHIP_FUNCTIONALITY.PROGRAM, 7, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // 22-Sep-2011 : /Program /09_DataRecording 
                _effectFunctionality.Add("DataRecording", new EffectInfo( // DataRecording
                  eCHIP_FUNCTIONALITY.PROGRAM, 8, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 22-Sep-2011 : /Program /10_EnvironmentDetection 
                _effectFunctionality.Add("EnvironmentDetection", new EffectInfo( // EnvironmentDetection
                  eCHIP_FUNCTIONALITY.PROGRAM, 9, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // 22-Sep-2011 : /Program /11_OutputAttenuation 
                _effectFunctionality.Add("OutputAttenuation", new EffectInfo( // OutputAttenuation
                  eCHIP_FUNCTIONALITY.PROGRAM, 10, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));
                // 22-Sep-2011 : /Program /12_VCBasic 
                _effectFunctionality.Add("VCBasic", new EffectInfo( // VCBasic
                  eCHIP_FUNCTIONALITY.PROGRAM, 11, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // 22-Sep-2011 : /Program /13_BatteryManagement 
                _effectFunctionality.Add("BatteryManagement", new EffectInfo( // BatteryManagement
                  eCHIP_FUNCTIONALITY.PROGRAM, 12, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // 22-Sep-2011 : /Program /14_GainRange 
                _effectFunctionality.Add("GainRange", new EffectInfo( // GainRange
                  eCHIP_FUNCTIONALITY.PROGRAM, 13, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));
                // 22-Sep-2011 : /Program /15_LocalControl 
                _effectFunctionality.Add("LocalControl", new EffectInfo( // LocalControl
                  eCHIP_FUNCTIONALITY.PROGRAM, 14, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // 22-Sep-2011 : /Program /16_Wireless 
                _effectFunctionality.Add("Wireless", new EffectInfo( // Wireless
                  eCHIP_FUNCTIONALITY.PROGRAM, 15, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // 22-Sep-2011 : /Program /17_StartupDelay 
                _effectFunctionality.Add("StartupDelay", new EffectInfo( // StartupDelay
                  eCHIP_FUNCTIONALITY.PROGRAM, 16, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // "EnhancedLiveMusic" is filed in the PROGRAM group, with the PERSISTENT_AUDIBLE
                // and MUTE pair shared by most program features. Each EffectInfo is built in
                // place, so editing its arguments affects only this key.
                _effectFunctionality.Add("EnhancedLiveMusic", new EffectInfo( // EnhancedLiveMusic
                  eCHIP_FUNCTIONALITY.PROGRAM, 16, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));

                // 22-Sep-2011 : /Program /18_TransientNoiseReduction 
                _effectFunctionality.Add("TransientNoiseReduction", new EffectInfo( // TransientNoiseReduction
                    eCHIP_FUNCTIONALITY.PROGRAM, 17, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));

                // FrequencyCompression and the entry below continue the PROGRAM integers after
                // TransientNoiseReduction's 17, taking 18 and 19. Both use the persistent-audible,
                // mute profile.
                _effectFunctionality.Add("FrequencyCompression", new EffectInfo( // FrequencyCompression
                    eCHIP_FUNCTIONALITY.PROGRAM, 18, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // "FrequencyCompressionGain" is a separate key from "FrequencyCompression". The
                // two are looked up independently even though they carry the same group and flags.
                _effectFunctionality.Add("FrequencyCompressionGain", new EffectInfo( // FrequencyCompressionGain
                    eCHIP_FUNCTIONALITY.PROGRAM, 19, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));

                // 22-Sep-2011 : /Accoustics /00_Venting 
                _effectFunctionality.Add("SW_Venting", new EffectInfo( // SW_Venting
                  eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 22-Sep-2011 : /Accoustics /01_Tubing 
                _effectFunctionality.Add("SW_Tubing", new EffectInfo( // SW_Tubing
                  eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 22-Sep-2011 : /Accoustics /02_Earhook 
                _effectFunctionality.Add("SW_Earhook", new EffectInfo( // SW_Earhook
                  eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 22-Sep-2011 : /Accoustics /03_Earpiece 
                _effectFunctionality.Add("SW_Earpiece", new EffectInfo( // SW_Earpiece
                  eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 22-Sep-2011 : /Accoustics /04_CouplingType 
                _effectFunctionality.Add("SW_Coupling_Type", new EffectInfo( // SW_Coupling_Type
                  eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 22-Sep-2011 : /Accoustics /05_VentStatus 
                _effectFunctionality.Add("SW_VentStatus", new EffectInfo( // SW_VentStatus
                  eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 22-Sep-2011 : /Accoustics /06_Receiver 
                _effectFunctionality.Add("SW_Receiver", new EffectInfo( // SW_Receiver
                  eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 22-Sep-2011 : /Accoustics /07_Reserved1 
                _effectFunctionality.Add("SW_Reserved1", new EffectInfo( // SW_Reserved1
                  eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 22-Sep-2011 : /Accoustics /08_Reserved2 
                _effectFunctionality.Add("SW_Reserved2", new EffectInfo( // SW_Reserved2
                  eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : In > /Environment /01_CompressionFading 
                _effectFunctionality.Add("CompressionFading", new EffectInfo( // CompressionFading
                  eCHIP_FUNCTIONALITY.ENVIRONMENT, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // 11-Oct-2011 : Sn > /Environment /01_InputSourceFading
                _effectFunctionality.Add("InputSourceFading", new EffectInfo( // InputSourceFading
                  eCHIP_FUNCTIONALITY.ENVIRONMENT, 1, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // 11-Oct-2011 : In > /Environment /03_NoiseReductionFading 
                _effectFunctionality.Add("NoiseReductionFading", new EffectInfo( // NoiseReductionFading
                  eCHIP_FUNCTIONALITY.ENVIRONMENT, 3, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // 11-Oct-2011 : In > /General_Purpose /00_DeviceIdentification 
                _effectFunctionality.Add("DeviceIdentification", new EffectInfo( // DeviceIdentification
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : In > /General_Purpose /01_GMRDetection 
                _effectFunctionality.Add("GMRDetection", new EffectInfo( // GMRDetection
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : Sn > /General_Purpose /02_GMRConnectedstate 
                _effectFunctionality.Add("GMRConnectedstate", new EffectInfo( // GMRConnectedstate
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : Sn > /General_Purpose /03_IndicatorFinalWarning 
                _effectFunctionality.Add("IndicatorFinalWarning", new EffectInfo( // IndicatorFinalWarning
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : In > /General_Purpose /04_IndicatorPhoneClip 
                _effectFunctionality.Add("IndicatorPhoneClip", new EffectInfo( // IndicatorPhoneClip
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : Sn > /General_Purpose /05_IndicatorPreWarning 
                _effectFunctionality.Add("IndicatorPreWarning", new EffectInfo( // IndicatorPreWarning
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : Sn > /General_Purpose /06_IndicatorProgramChange 
                _effectFunctionality.Add("IndicatorProgramChange", new EffectInfo( // IndicatorProgramChange
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : Sn > /General_Purpose /07_IndicatorsGlobal 
                _effectFunctionality.Add("IndicatorsGlobal", new EffectInfo( // IndicatorsGlobal
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));
                // 11-Oct-2011 : In > /General_Purpose /8_IndicatorStartup 
                _effectFunctionality.Add("IndicatorStartup", new EffectInfo( // IndicatorStartup
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : Sn > /General_Purpose /09_IndicatorVCLimit 
                _effectFunctionality.Add("IndicatorVCLimit", new EffectInfo( // IndicatorVCLimit
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : Sn > /General_Purpose /10_IndicatorVCClick 
                _effectFunctionality.Add("IndicatorVCClick", new EffectInfo( // IndicatorVCClick
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : Sn > /General_Purpose /11_IndicatorAdaptiveLevel 
                _effectFunctionality.Add("IndicatorAdaptiveLevel", new EffectInfo( // IndicatorAdaptiveLevel
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : In > /General_Purpose /12_StartupConnectedstate 
                _effectFunctionality.Add("StartupConnectedstate", new EffectInfo( // StartupConnectedstate
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : In > /General_Purpose /14_ToneFrequency 
                _effectFunctionality.Add("ToneFrequency", new EffectInfo( // ToneFrequency
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE)); // ToneFrequency Persistent audible
                // 11-Oct-2011 : In > /General_Purpose /15_ToneLoudness 
                _effectFunctionality.Add("ToneLoudness", new EffectInfo( // ToneLoudness
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));// ToneLoudness Persistent audible
                // WindNoiseDetection sits among the general-purpose entries but is registered
                // under eCHIP_FUNCTIONALITY.PROGRAM. The group argument, not the position in this
                // list, decides which category the entry reports.
                _effectFunctionality.Add("WindNoiseDetection", new EffectInfo( // WindNoiseDetection
                                    eCHIP_FUNCTIONALITY.PROGRAM, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
                // SW_FittingSide through SW_HIData share one profile: GENERAL_PURPOSE, integer 0,
                // PERSISTENT_ONLY and NONE. Most indicator and SW_ entries in the general-purpose
                // group use this same combination.
                _effectFunctionality.Add("SW_FittingSide", new EffectInfo( // SW_FittingSide
                    eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // The key is "SW_DataInfo". The trailing comment's longer spelling plays no part
                // in lookups, so callers must pass the string exactly as it appears in the Add
                // call.
                _effectFunctionality.Add("SW_DataInfo", new EffectInfo( // SW_Datainfofeature
                    eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // Lookups must match "SW_ConfirmitySignature" character for character. Changing
                // the spelling here would make any lookup written with the current spelling miss.
                _effectFunctionality.Add("SW_ConfirmitySignature", new EffectInfo( // SW_ConfirmitySignature
                    eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // "SW_FeedbackManagement" is general purpose and persistent only. It carries
                // different settings from FeedbackCanceller (PROGRAM) and
                // FeedbackCancellerConfiguration (AUDIBLE_ONLY, MUTE), since each key keeps its
                // own group and flags.
                _effectFunctionality.Add("SW_FeedbackManagement", new EffectInfo( // SW_FeedbackManagement
                    eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // SW_PinCode and SW_HIData use the same persistent-only, NONE profile as the SW_
                // entries above them.
                _effectFunctionality.Add("SW_PinCode", new EffectInfo( // SW_PinCode
                    eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // The #endregion after this entry only affects editor folding. The Add calls that
                // follow run in the same try block and the same pass.
                _effectFunctionality.Add("SW_HIData", new EffectInfo( // SW_HIData
                    eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));

                #endregion
                // BinauralGlobal pairs PERSISTENT_AUDIBLE with condition NONE. BinauralPairing,
                // PhoneclipPersoanlizerPairing, ToneFrequency and ToneLoudness use the same pair.
                // The other Binaural general-purpose entries are persistent only.
                _effectFunctionality.Add("BinauralGlobal", new EffectInfo( // BinauralGlobal
                    eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : Sn > /General_Purpose /41_BinauralGMR 
                _effectFunctionality.Add("BinauralGMR", new EffectInfo( // BinauralGMR
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));

                // 11-Oct-2011 : In > /Program /52_BinauralLeftRightSync
                _effectFunctionality.Add("BinauralLeftRightSync", new EffectInfo( // BinauralLeftRightSync
                  eCHIP_FUNCTIONALITY.PROGRAM, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));

                // 11-Oct-2011 : In > /General_Purpose /53_BinauralMute
                _effectFunctionality.Add("BinauralMute", new EffectInfo( // BinauralMute
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : Sn > /General_Purpose /54_BinauralProgram
                _effectFunctionality.Add("BinauralProgram", new EffectInfo( // BinauralProgram
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : Sn > /General_Purpose /55_BinauralVC
                _effectFunctionality.Add("BinauralVC", new EffectInfo( // BinauralVC
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // Like IndicatorsGlobal, DSPURouting and the entry below pair AUDIBLE_ONLY with
                // MUTE. GMRConnectedstate and VCConnectedstate instead pair AUDIBLE_ONLY with
                // NONE.
                _effectFunctionality.Add("DSPURouting", new EffectInfo( // DSPURouting
                 eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));
                // "FeedbackCancellerConfiguration" is a general-purpose key distinct from the
                // PROGRAM-group "FeedbackCanceller". Changing one entry's flags leaves the other
                // unchanged.
                _effectFunctionality.Add("FeedbackCancellerConfiguration", new EffectInfo( // FeedbackCancellerConfiguration
                 eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));
                // 11-Oct-2011 : Sn > /General_Purpose /62_SW_SignatureValidity
                _effectFunctionality.Add("SW_SignatureValidity", new EffectInfo( // SW_SignatureValidity
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));

                // 11-Oct-2011 : In > /General_Purpose /63_BinauralPairing
                _effectFunctionality.Add("BinauralPairing", new EffectInfo( // BinauralPairing
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : In > /General_Purpose /64_FirmwarePIFCommand
                _effectFunctionality.Add("FirmwarePIFCommand", new EffectInfo( // FirmwarePIFCommand
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : In > /General_Purpose /65_LocalControlGlobal
                _effectFunctionality.Add("LocalControlGlobal", new EffectInfo( // LocalControlGlobal
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : In > /General_Purpose /66_PhoneclipPersoanlizerPairing
                _effectFunctionality.Add("PhoneclipPersoanlizerPairing", new EffectInfo( // PhoneclipPersoanlizerPairing
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : In > /General_Purpose /67_VCConfiguration
                _effectFunctionality.Add("VCConfiguration", new EffectInfo( // VCConfiguration
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : Sn > /General_Purpose /68_VCConnectedstate
                _effectFunctionality.Add("VCConnectedstate", new EffectInfo( // VCConnectedstate
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.NONE));

                // 21-Dec-2010 : Sn > /DFC_Processing/ 59_SW_PacketNumberFeature
                _effectFunctionality.Add("SW_PacketNumber", new EffectInfo( // SW_PacketNumber
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // SW_FittingSessionActive and the three SW_VC entries below all use the
                // general-purpose, persistent-only, NONE profile.
                _effectFunctionality.Add("SW_FittingSessionActive", new EffectInfo( // SW_FittingSessionActive
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // Lookups use the key "SW_VCLock", not the longer name in the trailing comment.
                _effectFunctionality.Add("SW_VCLock", new EffectInfo( // SW_VCLockFeature
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // "SW_VCMaxRangeFeedback" and "SW_VCRange" are separate keys from the
                // VCConfiguration and VCConnectedstate entries above. Of these four, only
                // VCConnectedstate is AUDIBLE_ONLY.
                _effectFunctionality.Add("SW_VCMaxRangeFeedback", new EffectInfo( // SW_VCMaxRangeFeedback
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // SW_VCRange ends the run of SW_VC entries. FirmwareStatus and SW_Versioning after
                // it keep the same persistent-only profile.
                _effectFunctionality.Add("SW_VCRange", new EffectInfo( // SW_VCRange
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 21-Dec-2010 : Sn > /General_Purpose / 69_FirmwareStatus
                _effectFunctionality.Add("FirmwareStatus", new EffectInfo( // FirmwareStatus
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 21-Dec-2010 : Sn > /General_Purpose / 70_SW_Versioning
                _effectFunctionality.Add("SW_Versioning", new EffectInfo( // SW_Versioning
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));

                // "EnhancedLiveMusicBasic" is general purpose and persistent only, while
                // "EnhancedLiveMusic" is a PROGRAM entry, persistent audible with MUTE. The two
                // keys carry independent settings.
                _effectFunctionality.Add("EnhancedLiveMusicBasic", new EffectInfo( // EnhancedLiveMusicBasic
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // The key is "ResidentSerialNumber"; the trailing comment only describes it and is
                // never used for lookup.
                _effectFunctionality.Add("ResidentSerialNumber", new EffectInfo( // Serial number
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));

                // BinauralToneDetector uses the common general-purpose, persistent-only profile,
                // unlike BinauralGlobal and BinauralPairing, which are persistent audible.
                _effectFunctionality.Add("BinauralToneDetector", new EffectInfo( // BinauralToneDetector
                  eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));


                // This block registers the ALL_PROGRAMS entries, all with integer 0 and condition
                // NONE. ProgramAssignment and ProgramSelectionTable are PERSISTENT_AUDIBLE; the
                // eight SW_ entries that follow are PERSISTENT_ONLY.
                _effectFunctionality.Add("ProgramAssignment", new EffectInfo(// 11-Oct-2011 : In > /Program_Selection_Logic /00_ProgramAssignment
                  eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));

                // 11-Oct-2011 : In > /Program_Selection_Logic /01_ProgramSelectionTable
                _effectFunctionality.Add("ProgramSelectionTable", new EffectInfo( //  ProgramSelectionTable
                  eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : Sn > /Program_Selection_Logic /02_SW_FeedbackSecurityLevel
                _effectFunctionality.Add("SW_FeedbackSecurityLevel", new EffectInfo( //  SW_FeedbackSecurityLevel
                  eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : In > /Program_Selection_Logic /03_SW_FeedbackThresholdSource 
                _effectFunctionality.Add("SW_FeedbackThresholdSource", new EffectInfo( //  SW_FeedbackThresholdSource 
                  eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : In > /Program_Selection_Logic /04_SW_GainShaper
                _effectFunctionality.Add("SW_GainShaper", new EffectInfo( // SW_GainShaper
                  eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : In > /Program_Selection_Logic /05_SW_MPOShaper
                _effectFunctionality.Add("SW_MPOShaper", new EffectInfo( // SW_MPOShaper
                  eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : Sn > /Program_Selection_Logic /06_SW_Placeholders
                _effectFunctionality.Add("SW_Placeholders", new EffectInfo( // SW_Placeholders
                  eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : In > /Program_Selection_Logic /07_SW_ProgramTemplate
                _effectFunctionality.Add("SW_ProgramTemplate", new EffectInfo( // SW_ProgramTemplate
                  eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : In > /Program_Selection_Logic /10_SW_BusinessLogicData 
                _effectFunctionality.Add("SW_BusinessLogicData", new EffectInfo( // SW_BusinessLogicData 
                  eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : Sn > /Program_Selection_Logic /11_SW_SoftNoiseManagment
                _effectFunctionality.Add("SW_SoftNoiseManagment", new EffectInfo( // SW_SoftNoiseManagment
                  eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));

                // The DATA_RECORDING entries all use integer 0 and condition NONE.
                // DatarecordingMasterID and DatarecordingConnectedstate are PERSISTENT_AUDIBLE,
                // and the rest are PERSISTENT_ONLY. The "DataRecording" key above is a separate
                // PROGRAM entry with integer 8.
                _effectFunctionality.Add("DatarecordingMasterID", new EffectInfo(// 11-Oct-2011 : In > /Datarecording /00_DatarecordingMasterID
                  eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));

                // 11-Oct-2011 : Sn > /Datarecording /01_DatarecordingConnectedstate
                _effectFunctionality.Add("DatarecordingConnectedstate", new EffectInfo(//  DatarecordingConnectedstate
                  eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : In > /Datarecording /02_SW_DataloggingLearning
                _effectFunctionality.Add("SW_DataloggingLearning", new EffectInfo( // SW_DataloggingLearning
                  eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // 11-Oct-2011 : In > /Datarecording /03_SW_DataRecordingStartTime
                _effectFunctionality.Add("SW_DataRecordingStartTime", new EffectInfo( // 	SW_DataRecordingStartTime
                  eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));

                // The five RecordedData keys differ only in their suffix and share identical
                // arguments. A new one can follow the same pattern, but its key must not already
                // exist in the table or Initialize throws.
                _effectFunctionality.Add("RecordedDataDfc", new EffectInfo(// 11-Oct-2011 : In > /Datarecording /11_RecordedDataDfc
                  eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // Same arguments as RecordedDataDfc; only the key differs.
                _effectFunctionality.Add("RecordedDataEnv", new EffectInfo(// 11-Oct-2011 : In > /Datarecording /12_RecordedDataEnv 
                  eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // Same arguments as RecordedDataDfc; only the key differs.
                _effectFunctionality.Add("RecordedDataLvc", new EffectInfo(// 11-Oct-2011 : In > /Datarecording /13_RecordedDataLvc 
                  eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // Same arguments as RecordedDataDfc; only the key differs.
                _effectFunctionality.Add("RecordedDataUsg", new EffectInfo(// 11-Oct-2011 : In > /Datarecording /14_RecordedDataUsg 
                  eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
                // This is the last Add. After it the try block ends and control falls through to
                // return 0.
                _effectFunctionality.Add("RecordedDataVol", new EffectInfo(// 11-Oct-2011 : In > /Datarecording /15_RecordedDataVol
                  eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));


            }
            catch (Exception ex)
            {
                // Every exception from the block is wrapped here with status
                // ERR_CREATING_EFFECT_FUNTIONALITY_LIST, including the one Add throws for a
                // repeated key. The inner exception's Message is appended to the text and the
                // exception itself is kept as the inner exception, so callers can still inspect
                // the original cause.
                throw new EffectException("Error while initializing \"EffectFunctionalityALOHA22\". Reason: " + ex.Message,
                                          eEFFECT_STATUS.ERR_CREATING_EFFECT_FUNTIONALITY_LIST, ex);
            }

            // Reached only when every Add succeeded. The method returns no other value, so the
            // result carries no information beyond success.
            return 0;
        }


    }
}
