/*
 * Lists effect state names as string constants, passed to an effect's GetEffectState to pick one
 * of its states. The class is internal and holds only constants. Aloha01.EffectStateNames derives
 * from it without adding any names. Several names come in pairs for one effect, such as connected
 * and disconnected states. GeneralPurpose chooses between FITTING_SOFTWARE_SEALED and
 * FITTING_SOFTWARE_BROKEN from here.
 */
namespace Fusion.Effects
{
    /// <summary>
    /// Base class for state tables that must be used by new architecture types.
    /// </summary>
    internal class EffectStateNames
    {
        public const string GLOBAL_BEEPS_DISABLED = "Global_Beeps_Disabled";
        public const string GLOBAL_BEEPS_ENABLED = "Global_Beeps_Enabled";
        public const string GLOBAL_BEEPS_DISABLED_DEMONSTRATE_ON = "Global_Beeps_Disabled_Demonstrate_Enabled";
        public const string FADING_OFF = "Detection_Off_Triggering_Off";
        public const string FADING_ON = "Detection_On_Triggering_On";
        public const string DEFAULT_SETTINGS_SEALED = "SealedByProduction";
        /// <summary>
        /// SignatureSeal(true) selects SealedByFSW and SignatureSeal(false) selects BrokenByFSW on
        /// the SW_SIGNATURE_VALIDITY effect.
        /// </summary>
        public const string FITTING_SOFTWARE_SEALED = "SealedByFSW";
        public const string FITTING_SOFTWARE_BROKEN = "BrokenByFSW";
        public const string DEFAULT_SETTINGS_SIGNATURE = "Default_SW_ConfirmitySignature";
        public const string BINAURAL_GMR_DISABLED = "BinauralGMR_Disabled";
        public const string BINAURAL_MUTE_DISABLED = "BinauralMute_Disabled";
        public const string BINAURAL_PROG_DISABLED = "BinauralProg_Disabled";
        public const string BINAURAL_VC_DISABLED = "BinauralVC_Disabled";
        public const string LOCAL_CONTROL_CONNECTED_STATE_ON = "Connected_LocalControl";
        public const string LOCAL_CONTROL_CONNECTED_STATE_OFF = "Disconnected_LocalControl";
        public const string GMR_CONNECTED_STATE_ON = "Connected_GMR";
        public const string GMR_CONNECTED_STATE_OFF = "GMRDetection_On";
        public const string DATA_RECORDING_CONNECTED_STATE_ON = "Connected_Datarecording";
        public const string DATA_RECORDING_CONNECTED_STATE_OFF = "Disconnected_Datarecording";
        public const string VC_CONNECTED_STATE_ON = "Connected_VC";
        public const string VC_CONNECTED_STATE_OFF = "Disconnected_GMR";
        public const string PIF_COMMAND_DEFAULT = "PIFCommand_Default";
        public const string FITTING_SIDE_RIGHT = "Right";
        public const string FITTING_SIDE_LEFT = "Left";
        public const string FITTING_SIDE_UNDEFINED = "Undefined_Side";
        public const string DEFAULT_PACKET_NUMBER = "Default_PacketNumber";
        public const string DEVICE_INIT = "Device_Init";
        /// <summary>
        /// PersonalizerLock uses these two values as literals: the default state when unlocking and
        /// the connected state when locking. Renaming either one needs a matching edit there.
        /// </summary>
        public const string PERSONALIZER_PAIRING_DEFAULT = "PhoneclipPersonalizerPairing_Default";
        public const string PERSONALIZER_PAIRING_CONNECTED_STATE_ON = "PhoneclipPersonalizerPairing_ConnectedState";
        public const string DEFAULT_FITTING_SESSION_CLOSED = "FittingSessionClosed";
        public const string FITTING_SESSION_ACTIVE = "FittingSessionActive";

    }
}
