/*
 * Holds the effect names shared by all chip types as string constants, used as keys when asking a
 * chip for an effect or for its current state. The class is abstract and has only constants, so it
 * serves as a common base that chip-specific classes such as Aloha01.EffectNames derive from to
 * add their own names. Code may read the values through either type name. GeneralPurpose reads
 * SW_CONFIRMITY_SIGNATURE and SW_SIGNATURE_VALIDITY through it.
 */
namespace Fusion.Effects
{
	/// <summary>
	/// Description of EffectNames.
	/// </summary>
	public abstract class EffectNames
	{
		/// <summary>
		/// Being const, each value is copied into the calling code at compile time, so changing one
		/// requires rebuilding every assembly that uses it.
		/// </summary>
		public const string INPUT_SOURCE = "InputSource";
        public const string NOISE_REDUCTION = "NoiseReduction";
        public const string COMPRESSION = "Compression";
        public const string INTERNAL_NOISE_ATTENUATOR = "InternalNoiseAttenuator";
        public const string STYLE_CORRECTION = "StyleCorrection";
        public const string GAIN_PATH_CONFIGURATION = "GainpathConfiguration";
        public const string MPO = "MPO";
        public const string FEEDBACK_CANCELER = "FeedbackCanceller";
        public const string ENVIRONMENT_DETECTION = "EnvironmentDetection";
        public const string OUTPUT_ATTENUATION = "OutputAttenuation";
        public const string SW_VENTING = "SW_Venting";
        public const string SW_TUBING = "SW_Tubing";
        public const string SW_EARHOOK = "SW_Earhook";
        public const string SW_EARPIECE = "SW_Earpiece";
        public const string SW_COUPLING_TYPE = "SW_Coupling_Type";
        public const string SW_VENT_STATUS = "SW_VentStatus";
        public const string SW_RECEIVER = "SW_Receiver";
        public const string SW_RESERVED1 = "SW_Reserved1";
        public const string SW_RESERVED2 = "SW_Reserved2";
        public const string COMPRESSION_FADING = "CompressionFading";
        public const string INPUT_SOURCE_FADING = "InputSourceFading";
        public const string NOISE_REDUCTION_FADING = "NoiseReductionFading";
        public const string DATA_RECORDING = "DataRecording";
        public const string DEVICE_IDENTIFICATION = "DeviceIdentification";
        public const string BATTERY_MANAGEMENT = "BatteryManagement";
        public const string GMR_DETECTION = "GMRDetection";
        public const string GMR_CONNECTED_STATE = "GMRConnectedstate";
        public const string INDICATEIR_FINAL_WARNING = "IndicatorFinalWarning";
        public const string INDICATOR_PHONE_CLIP = "IndicatorPhoneClip";
        public const string INDICATOR_PRE_WARNING = "IndicatorPreWarning";
        public const string INDICATOR_PROGRAM_CHANGE = "IndicatorProgramChange";
        public const string INDICATOR_GLOBAL = "IndicatorsGlobal";
        public const string INDICATOR_STARTUP = "IndicatorStartup";
        public const string TONE_FREQUENCY = "ToneFrequency";
        public const string TONE_LOUDNESS = "ToneLoudness";
        public const string WIND_NOISE_DETECTECTION = "WindNoiseDetection";
        public const string SW_DATALOGGING_LEARNING = "SW_DataloggingLearning";
        public const string SW_FITTING_SIDE = "SW_FittingSide";
        public const string SW_DATA_INFO = "SW_DataInfo";
        /// <summary>
        /// GeneralPurpose reads and rewrites the XML settings of this effect's current state; the
        /// child values of its 'settings' register form the signature GUID.
        /// </summary>
        public const string SW_CONFIRMITY_SIGNATURE = "SW_ConfirmitySignature";
        public const string SW_FEEDBACK_MANAGEMENT = "SW_FeedbackManagement";
        public const string SW_PIN_CODE = "SW_PinCode";
        public const string SW_DATA_RCORDING_START_TIME = "SW_DataRecordingStartTime";
        public const string SW_HI_DATA = "SW_HIData";
        public const string SW_BUSINESS_LOGIC_DATA = "SW_BusinessLogicData";
        public const string PROGRAM_ASSIGNMENT = "ProgramAssignment";
        public const string PROGRAM_SELECTION_TABLE = "ProgramSelectionTable";
        public const string SW_FEEDBACK_SECURITY_LEVEL = "SW_FeedbackSecurityLevel";
        public const string SW_FEDDBACH_THRESHOLD_SOURCE = "SW_FeedbackThresholdSource";
        public const string SW_GAIN_SHAPER = "SW_GainShaper";
        public const string SW_MPO_SHATER = "SW_MPOShaper";
        public const string SW_PACKET_NUMBER = "SW_PacketNumber";
        public const string SW_PLACE_HOLDERS = "SW_Placeholders";
        public const string SW_PROGRAM_TEMPLATE = "SW_ProgramTemplate";
        /// <summary>
        /// SignatureSeal first writes a fresh signature and then switches this effect to the
        /// FITTING_SOFTWARE_SEALED or FITTING_SOFTWARE_BROKEN state from EffectStateNames.
        /// </summary>
        public const string SW_SIGNATURE_VALIDITY = "SW_SignatureValidity";
        public const string SW_SOFT_NOISE_MANAGEMENT = "SW_SoftNoiseManagment";
        public const string SW_FITTING_SESSION_ACTIVE = "SW_FittingSessionActive";
        public const string SW_VC_LOCK = "SW_VCLock";
        public const string SW_VC_MAX_RANGE_FEEDBACK = "SW_VCMaxRangeFeedback";
        public const string SW_VC_RANGE = "SW_VCRange";
        public const string BINAURAL_GLOBAL = "BinauralGlobal";
        public const string BINAURAL_GMR = "BinauralGMR";
        public const string BINAURAL_LEFT_RIGHT_SYNC = "BinauralLeftRightSync";
        public const string BINAURAL_MUTE = "BinauralMute";
        public const string BINAURAL_PROGRAM = "BinauralProgram";
        public const string BINAURAL_VC = "BinauralVC";
        public const string DSPU_ROUTING = "DSPURouting";
        public const string FEEDBACK_CANCELER_CONFIGURATION = "FeedbackCancellerConfiguration";
        public const string VC_BASIC = "VCBasic";
        public const string BINAURAL_PAIRING = "BinauralPairing";
        public const string DATA_RECORDING_CONNECTED_STATE = "DatarecordingConnectedstate";
        public const string FIRMWARE_PIF_COMMAND = "FirmwarePIFCommand";
        public const string GAIN_RANGE = "GainRange";
        public const string LOCAL_CONTROL = "LocalControl";
        public const string LOCAL_CONTROL_GLOBAL = "LocalControlGlobal";
        /// <summary>
        /// GeneralPurpose.PersonalizerLock passes this same value as a literal rather than through
        /// the constant, so the two must change together.
        /// </summary>
        public const string PHONE_CLIP_PERSONALIZER_PAIRING = "PhoneclipPersoanlizerPairing";
        public const string RECORDED_DATA_DFC = "RecordedDataDfc";
        public const string RECORDED_DATA_ENV = "RecordedDataEnv";
        public const string RECORDED_DATA_LVC = "RecordedDataLvc";
        public const string RECORDED_DATA_USG = "RecordedDataUsg";
        public const string RECORDED_DATA_VOL = "RecordedDataVol";
        public const string VC_CONFIGURATION = "VCConfiguration";
        public const string VC_CONNECTED_STATE = "VCConnectedstate";
        public const string WIRELESS = "Wireless";
        public const string FIRMWARE_STATUS = "FirmwareStatus";

	}
}
