/*
 * Builds the fixed table of effect entries for the ALOHA04 variant, keyed by effect name. The
 * constructor hands a dictionary to the base class. Initialize then adds one EffectInfo per name
 * to the inherited _effectFunctionality. Each entry carries an eCHIP_FUNCTIONALITY group, an
 * integer, an eAUDIBILITY value and an eAUDIBLE_CONDITION value. Calling Initialize a second time
 * on the same _effectFunctionality makes Add throw on the first name. So does a dictionary that
 * already holds any of these names. Either failure surfaces as an EffectException.
 */
using System;
using System.Collections.Generic;
using Fusion.Effects;

namespace Fusion.Aloha04
{
	/// <summary>
	/// Specialises EffectFunctionalityFusion only by overriding Initialize with this variant's list
	/// of entries. All state lives in the inherited _effectFunctionality. This class declares no
	/// fields of its own.
	/// </summary>
	public class EffectFunctionalityALOHA04 : EffectFunctionalityFusion
	{
		/// <summary>
		/// Does no work beyond passing effectFunctionality to the base constructor. No entries are
		/// added until Initialize is called, so lookups made between construction and Initialize
		/// will not find any of the names below.
		/// </summary>
		public EffectFunctionalityALOHA04(Dictionary<string, EffectInfo> effectFunctionality) : base (effectFunctionality)
		{
		}

		/// <summary>
		/// Adds every entry with a separate Dictionary.Add call, in source order, and returns 0
		/// once all have been added. The order of the calls does not change any entry's values,
		/// because every EffectInfo is built from literals. It does decide which name is reported
		/// first if a key is already present.
		/// </summary>
		public override int Initialize()
		{
			// The try block covers the whole run of Add calls. Any exception raised part way
			// through, such as an ArgumentException for a duplicate key, is caught below and
			// rethrown in the EffectException form.
			try
			{
				// Keys are matched exactly as written, according to the dictionary's comparer.
				// Code that looks an entry up must use the same spelling, including forms such as
				// PhoneclipPersoanlizerPairing and SW_SoftNoiseManagment further down. Renaming a
				// key here moves the entry to the new name, and nothing keeps the old name
				// working.
				_effectFunctionality.Add("InputSource", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
				_effectFunctionality.Add("Compression", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 1, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));
				_effectFunctionality.Add("NoiseReduction", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 2, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
				_effectFunctionality.Add("InternalNoiseAttenuator", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 3, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FORCE_MODE_CHANGE));
				_effectFunctionality.Add("StyleCorrection", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 4, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
				// GainpathConfiguration is the only entry in this PROGRAM run that uses
				// AUDIBLE_ONLY. The entries around it use PERSISTENT_AUDIBLE.
				_effectFunctionality.Add("GainpathConfiguration", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 5, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));
				_effectFunctionality.Add("MPO", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 6, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));
				_effectFunctionality.Add("FeedbackCanceller", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 7, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
				// Throughout this table, every entry with PERSISTENT_ONLY is paired with
				// eAUDIBLE_CONDITION.NONE. The reverse does not hold: PERSISTENT_AUDIBLE and
				// AUDIBLE_ONLY entries also appear with NONE, for example ToneFrequency and
				// GMRConnectedstate.
				_effectFunctionality.Add("DataRecording", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 8, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("EnvironmentDetection", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 9, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
				_effectFunctionality.Add("OutputAttenuation", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 10, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));
				_effectFunctionality.Add("VCBasic", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 11, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
				_effectFunctionality.Add("BatteryManagement", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 12, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
				_effectFunctionality.Add("GainRange", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 13, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.FREEZE_GAIN));
				_effectFunctionality.Add("LocalControl", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 14, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
				_effectFunctionality.Add("Wireless", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 15, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
				_effectFunctionality.Add("StartupDelay", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 16, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("EnhancedLiveMusic", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 16, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
				_effectFunctionality.Add("TransientNoiseReduction", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 17, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
				// The nine ACCOUSTICS entries from here to SW_Reserved2 share the same integer 0
				// and the same PERSISTENT_ONLY and NONE values. Their key is the only thing that
				// tells them apart in this table.
				_effectFunctionality.Add("SW_Venting", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_Tubing", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_Earhook", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_Earpiece", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_Coupling_Type", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_VentStatus", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_Receiver", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_Reserved1", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_Reserved2", new EffectInfo(eCHIP_FUNCTIONALITY.ACCOUSTICS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				// This block holds the three ENVIRONMENT entries, whose integers are 0, 1 and 3 in
				// the order listed.
				_effectFunctionality.Add("CompressionFading", new EffectInfo(eCHIP_FUNCTIONALITY.ENVIRONMENT, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
				_effectFunctionality.Add("InputSourceFading", new EffectInfo(eCHIP_FUNCTIONALITY.ENVIRONMENT, 1, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
				_effectFunctionality.Add("NoiseReductionFading", new EffectInfo(eCHIP_FUNCTIONALITY.ENVIRONMENT, 3, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
				// From here to BinauralToneDetector the entries are GENERAL_PURPOSE with integer
				// 0. The two exceptions are WindNoiseDetection and BinauralLeftRightSync, which
				// are PROGRAM entries placed among them. The grouping in the source is therefore
				// not a reliable guide to an entry's eCHIP_FUNCTIONALITY value.
				_effectFunctionality.Add("DeviceIdentification", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("GMRDetection", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("GMRConnectedstate", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("IndicatorFinalWarning", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("IndicatorPhoneClip", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("IndicatorPreWarning", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("IndicatorProgramChange", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				// IndicatorsGlobal differs from the surrounding Indicator entries. It uses
				// AUDIBLE_ONLY with MUTE, whereas the other Indicator entries are PERSISTENT_ONLY
				// with NONE.
				_effectFunctionality.Add("IndicatorsGlobal", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.AUDIBLE_ONLY, eAUDIBLE_CONDITION.MUTE));
				_effectFunctionality.Add("IndicatorStartup", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("IndicatorVCLimit", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("IndicatorVCClick", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("IndicatorAdaptiveLevel", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("StartupConnectedstate", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("ToneFrequency", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("ToneLoudness", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
				// WindNoiseDetection is declared with eCHIP_FUNCTIONALITY.PROGRAM and integer 0
				// even though it sits in the GENERAL_PURPOSE run. It thus shares group and integer
				// with InputSource and BinauralLeftRightSync, and only its key distinguishes it.
				_effectFunctionality.Add("WindNoiseDetection", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
				_effectFunctionality.Add("SW_FittingSide", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_DataInfo", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_ConfirmitySignature", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_FeedbackManagement", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_PinCode", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_HIData", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("BinauralGlobal", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("BinauralGMR", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				// BinauralLeftRightSync is the one Binaural entry in the PROGRAM group, with
				// PERSISTENT_AUDIBLE and MUTE. The other Binaural entries are GENERAL_PURPOSE.
				_effectFunctionality.Add("BinauralLeftRightSync", new EffectInfo(eCHIP_FUNCTIONALITY.PROGRAM, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.MUTE));
				_effectFunctionality.Add("BinauralMute", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("BinauralProgram", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("BinauralVC", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				// DSPURouting and FeedbackCancellerConfiguration on the next line are the
				// GENERAL_PURPOSE entries that combine AUDIBLE_ONLY with MUTE. IndicatorsGlobal is
				// the only other one.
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
				_effectFunctionality.Add("EnhancedLiveMusicBasic", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("ResidentSerialNumber", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("BinauralToneDetector", new EffectInfo(eCHIP_FUNCTIONALITY.GENERAL_PURPOSE, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				// The ten ALL_PROGRAMS entries run from here through SW_SoftNoiseManagment, all
				// with integer 0. Only the first two use PERSISTENT_AUDIBLE; the rest are
				// PERSISTENT_ONLY.
				_effectFunctionality.Add("ProgramAssignment", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("ProgramSelectionTable", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_FeedbackSecurityLevel", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_FeedbackThresholdSource", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_GainShaper", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_MPOShaper", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_Placeholders", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_ProgramTemplate", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_BusinessLogicData", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				_effectFunctionality.Add("SW_SoftNoiseManagment", new EffectInfo(eCHIP_FUNCTIONALITY.ALL_PROGRAMS, 0, eAUDIBILITY.PERSISTENT_ONLY, eAUDIBLE_CONDITION.NONE));
				// The closing DATA_RECORDING block has nine entries with integer 0.
				// DatarecordingMasterID and DatarecordingConnectedstate are PERSISTENT_AUDIBLE,
				// and the seven entries after them are PERSISTENT_ONLY.
				_effectFunctionality.Add("DatarecordingMasterID", new EffectInfo(eCHIP_FUNCTIONALITY.DATA_RECORDING, 0, eAUDIBILITY.PERSISTENT_AUDIBLE, eAUDIBLE_CONDITION.NONE));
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
				// Wraps any failure with the class name and the inner message, the
				// ERR_CREATING_EFFECT_FUNTIONALITY_LIST status and the original exception as inner
				// exception. Entries added before the failing Add are not removed. For example, if
				// "MPO" were already present, the six entries before it would stay in
				// _effectFunctionality, and a retry would then fail on "InputSource".
				throw new EffectException("Error while initializing \"EffectFunctionalityALOHA04\". Reason: " + e.Message, eEFFECT_STATUS.ERR_CREATING_EFFECT_FUNTIONALITY_LIST, e);
			}
			// Success is reported only by returning 0. This method signals failure solely through
			// the EffectException thrown above, never through a different return value.
			return 0;
		}

	}
}
