/*
 * Fills a shared name-to-EffectInfo table for the ALOHA23 chip, one row per effect name, giving
 * each name a chip functionality group, an address, an audibility kind and an audible condition.
 * The constructor hands the dictionary to the base class and adds nothing, so the table stays as
 * the caller passed it until Initialize runs. Initialize adds every row in a single pass and turns
 * any failure into an EffectException. Because rows go in with Dictionary.Add, Initialize can
 * succeed only once per dictionary and only if none of these names is already present.
 */
using System;
using System.Collections.Generic;
using Fusion.Effects;

namespace Fusion.Aloha23
{
    /// <summary>
    /// Carries no state of its own; every row goes into the _effectFunctionality dictionary
    /// inherited from EffectFunctionalityFusion, so the caller that built the dictionary sees each
    /// entry added here.
    /// </summary>
    public class EffectFunctionalityALOHA23 : EffectFunctionalityFusion
    {
        /// <summary>
        /// Passes the caller's dictionary straight to the base constructor and adds no rows, so a
        /// new instance has not been filled yet and Initialize must be called before any name from
        /// this chip can be looked up.
        /// </summary>
        public EffectFunctionalityALOHA23(Dictionary<string, EffectInfo> effectFunctionality) : base(effectFunctionality)
        { 
        }

        /// <summary>
        /// Returns 0 whenever it finishes and reports failure only by throwing, so callers cannot
        /// tell success from the return value alone. Calling it a second time on the same
        /// dictionary makes the first Add throw, because that name is already present, and ends in
        /// an EffectException.
        /// </summary>
        public override int Initialize()
        {
            // All adds share one try block, so the first failing Add stops the rest. The rows
            // added before it stay in the dictionary: if "VCBasic" were already present, the
            // eleven rows from "InputSource" to "OutputAttenuation" would remain and nothing from
            // "VCBasic" onward would be added.
            try
            {
                //Chip               Effect Name                       Functionality                             Address      Audibility            Audible Condition
                _effectFunctionality.Add("InputSource",                 new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x00,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                // FREEZE_GAIN is used by this row and the MPO, OutputAttenuation and GainRange
                // rows, and all four sit in the PROGRAM group.
                _effectFunctionality.Add("Compression",                 new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x01,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.FREEZE_GAIN ) );
                _effectFunctionality.Add("NoiseReduction",              new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x02,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                // The only row in the table with FORCE_MODE_CHANGE as its audible condition.
                _effectFunctionality.Add("InternalNoiseAttenuator",     new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x03,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.FORCE_MODE_CHANGE ) );
                _effectFunctionality.Add("StyleCorrection",             new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x04,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                // The first AUDIBLE_ONLY row. Within the PROGRAM rows it is the only one marked
                // AUDIBLE_ONLY; every other PROGRAM row is PERSISTENT_AUDIBLE or PERSISTENT_ONLY.
                _effectFunctionality.Add("GainpathConfiguration",       new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x05,    eAUDIBILITY.AUDIBLE_ONLY,        eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("MPO",                         new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x06,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.FREEZE_GAIN ) );
                _effectFunctionality.Add("FeedbackCanceller",           new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x07,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                // Every row in this table that is PERSISTENT_ONLY has NONE as its audible
                // condition, as this row does. MUTE, FREEZE_GAIN and FORCE_MODE_CHANGE appear only
                // together with PERSISTENT_AUDIBLE or AUDIBLE_ONLY.
                _effectFunctionality.Add("DataRecording",      new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x08,    eAUDIBILITY.PERSISTENT_ONLY,  eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("EnvironmentDetection",        new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x09,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("OutputAttenuation",           new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x0A,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.FREEZE_GAIN ) );
                _effectFunctionality.Add("VCBasic",                     new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x0B,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("BatteryManagement",           new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x0C,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("GainRange",                   new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x0D,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.FREEZE_GAIN ) );
                _effectFunctionality.Add("LocalControl",                new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x0E,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("Wireless",                    new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x0F,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                // This row and the next share address 0x10 within the PROGRAM group. They are
                // still two separate entries, since the dictionary keys by name only.
                _effectFunctionality.Add("StartupDelay",                new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x10,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("EnhancedLiveMusic",           new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x10,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("TransientNoiseReduction",     new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x11,    eAUDIBILITY.PERSISTENT_AUDIBLE,         eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("FrequencyCompression",        new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x12,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("FrequencyCompressionGain",    new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x13,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("ReverberationReduction",      new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x14,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("LevelAnalysis",               new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x15,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                // Last of the rows at the top of the table that use PROGRAM with a nonzero
                // address. From "InputSource" to here the addresses run from 0x00 up to 0x16 in
                // row order.
                _effectFunctionality.Add("VCTable",                     new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,   0x16,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                // The ACCOUSTICS group begins here. All nine rows use address 0x00,
                // PERSISTENT_ONLY and NONE, so they differ from each other only by name.
                _effectFunctionality.Add("SW_Venting",                  new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_Tubing",                   new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_Earhook",                  new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_Earpiece",                 new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_Coupling_Type",            new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_VentStatus",               new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_Receiver",                 new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_Reserved1",                new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_Reserved2",                new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                // The three ENVIRONMENT rows use addresses 0x00, 0x01 and 0x03 and are all
                // PERSISTENT_AUDIBLE with MUTE.
                _effectFunctionality.Add("CompressionFading",           new EffectInfo(eCHIP_FUNCTIONALITY.ENVIRONMENT,0x00,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("InputSourceFading",           new EffectInfo(eCHIP_FUNCTIONALITY.ENVIRONMENT,0x01,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("NoiseReductionFading",        new EffectInfo(eCHIP_FUNCTIONALITY.ENVIRONMENT,0x03,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("DeviceIdentification",        new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("GMRDetection",                new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                // AUDIBLE_ONLY is paired with NONE here and for "VCConnectedstate"; the other
                // AUDIBLE_ONLY rows use MUTE.
                _effectFunctionality.Add("GMRConnectedstate",           new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.AUDIBLE_ONLY,        eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("IndicatorFinalWarning",       new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("IndicatorPhoneClip",          new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("IndicatorPreWarning",         new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("IndicatorProgramChange",      new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                // One of the four AUDIBLE_ONLY rows with MUTE. The others are
                // "GainpathConfiguration", "DSPURouting" and "FeedbackCancellerConfiguration".
                _effectFunctionality.Add("IndicatorsGlobal",            new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.AUDIBLE_ONLY,        eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("IndicatorStartup",            new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("IndicatorVCLimit",            new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("IndicatorVCClick",            new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("IndicatorVCPreferred",        new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("IndicatorAdaptiveLevel",      new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("StartupConnectedstate",       new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                // This row and the next are PERSISTENT_AUDIBLE yet have NONE, so
                // PERSISTENT_AUDIBLE does not by itself imply any audible condition.
                _effectFunctionality.Add("ToneFrequency",               new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("ToneLoudness",                new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.NONE ) );
                // This row is placed among the GENERAL_PURPOSE rows but uses the PROGRAM group at
                // address 0x00. The group comes from the first argument, not from where the row
                // sits in the list.
                _effectFunctionality.Add("WindNoiseDetection",          new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,      0x00,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("SW_FittingSide",              new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_DataInfo",                 new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_ConfirmitySignature",      new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_FeedbackManagement",       new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_PinCode",                  new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_HIData",                   new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("BinauralGlobal",              new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("BinauralGMR",                 new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("BinauralLeftRightSync",       new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM,      0x00,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("BinauralMute",                new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("BinauralProgram",             new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("BinauralVC",                  new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                // "DSPURouting" and the next row are AUDIBLE_ONLY with MUTE, the same pairing as
                // "GainpathConfiguration" in the PROGRAM block.
                _effectFunctionality.Add("DSPURouting",                 new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.AUDIBLE_ONLY,        eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("FeedbackCancellerConfiguration", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.AUDIBLE_ONLY,        eAUDIBLE_CONDITION.MUTE ) );
                _effectFunctionality.Add("SW_SignatureValidity",        new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("BinauralPairing",             new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("FirmwarePIFCommand",          new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("LocalControlGlobal",          new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                // The key is stored with exactly this spelling, so a lookup has to use the same
                // string.
                _effectFunctionality.Add("PhoneclipPersoanlizerPairing",new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("VCConfiguration",             new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("VCConnectedstate",            new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.AUDIBLE_ONLY,        eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_PacketNumber",             new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_FittingSessionActive",     new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_VCLock",                   new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_VCMaxRangeFeedback",       new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_VCRange",                  new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_VCType",                   new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("FirmwareStatus",              new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_Versioning",               new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("LEDConnectedstate",           new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("LEDPreferredVolume",          new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("LEDPrewarning",               new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("LEDProgramIndicator",         new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("LEDVolumeLimit",              new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("RemoteControlVC",             new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("EnhancedLiveMusicBasic",      new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("ResidentSerialNumber",        new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("BinauralToneDetector",        new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE,0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                // The ALL_PROGRAMS group begins here, with every row at address 0x00. The first
                // three rows are PERSISTENT_AUDIBLE with NONE, and the rest are PERSISTENT_ONLY.
                _effectFunctionality.Add("ProgramAssignment",           new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS,      0x00,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("ProgramSelectionTable",       new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS,      0x00,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("ProgramSelectionTechnical",   new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS,      0x00,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_FeedbackSecurityLevel",    new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS,      0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_FeedbackThresholdSource", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS,      0x00, eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_GainShaper",               new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS,      0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_MPOShaper",                new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS,      0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_Placeholders",             new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS,      0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_ProgramTemplate",          new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS,      0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_BusinessLogicData",        new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS,      0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_SoftNoiseManagment",       new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS,      0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                // The DATA_RECORDING group begins here. The first two rows are PERSISTENT_AUDIBLE
                // and the rest are PERSISTENT_ONLY, all with NONE and address 0x00.
                _effectFunctionality.Add("DatarecordingMasterID",       new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING,    0x00,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("DatarecordingConnectedstate", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING,    0x00,    eAUDIBILITY.PERSISTENT_AUDIBLE,  eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_DataloggingLearning",      new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING,    0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("SW_DataRecordingStartTime",   new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING,    0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("RecordedDataDfc",             new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING,    0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("RecordedDataEnv",             new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING,    0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("RecordedDataLvc",             new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING,    0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                _effectFunctionality.Add("RecordedDataUsg",             new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING,    0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );
                // Last Add in the list. Reaching the end of the try block means every row above
                // went in, and control passes to the return of 0.
                _effectFunctionality.Add("RecordedDataVol",             new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING,    0x00,    eAUDIBILITY.PERSISTENT_ONLY,     eAUDIBLE_CONDITION.NONE ) );


            }
            catch (Exception ex)
            {
                // Any exception from the adds, such as ArgumentException for a name already
                // present or NullReferenceException if the dictionary field is null, is wrapped
                // here. The wrapper carries the original message after "Reason: ", keeps the
                // original as the inner exception and adds the
                // ERR_CREATING_EFFECT_FUNTIONALITY_LIST status, so callers can tell a table
                // failure apart by that status.
                throw new EffectException("Error while initializing \"EffectFunctionalityALOHA23\". Reason: " + ex.Message, eEFFECT_STATUS.ERR_CREATING_EFFECT_FUNTIONALITY_LIST, ex);
            }

            // Reached only when all rows were added, so 0 here means the table is fully filled.
            return 0;

        }
    }
}
