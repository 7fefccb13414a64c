/*
 * Declares the string keys used to name Aloha22 effects, adding chip-specific entries to the
 * inherited base name sets. The public class carries the effect names; the internal class adds one
 * state name.
 */
using Evvonex.Common;

namespace Fusion.Aloha22
{
  #region EffectTypes

  /// <summary>
  /// Effect names
  /// </summary>
  public class EffectNames : Fusion.Effects.EffectNames
  {
    /// <summary>
    /// Each value is a lookup key compared as an exact string, so a change to its spelling or
    /// casing changes which effect it refers to.
    /// </summary>
    public const string ENHANCED_LIVE_MUSIC = "EnhancedLiveMusic";
    public const string ENHANCED_LIVE_MUSIC_BASIC = "EnhancedLiveMusicBasic";
    public const string RESIDENT_SERIAL_NUMBER = "ResidentSerialNumber";
    public const string BINAURAL_TONE_DETECTOR = "BinauralToneDetector";
    public const string TRANSIENT_NOISE_REDUCTION = "TransientNoiseReduction";

    public const string INDICATOR_VC_LIMIT = "IndicatorVCLimit";
    public const string INDICATOR_VC_CLICK = "IndicatorVCClick";
    public const string INDICATOR_ADAPTIVE_LEVEL = "IndicatorAdaptiveLevel";

    /// <summary>
    /// The casing inside these values is kept as written, since the key is matched character for
    /// character.
    /// </summary>
    public const string STARTUP_CONNECTED_STATE = "StartupConnectedstate";
    public const string STARTUP_DELAY = "StartupDelay";
    public const string DATA_RECORDING_MASTER_ID = "DatarecordingMasterID";
    public const string SW_VERSIONING = "SW_Versioning";
    public const string FREQUENCY_COMPRESSION = "FrequencyCompression";
    public const string FREQUENCY_COMPRESSION_GAIN = "FrequencyCompressionGain";
  }
  /// <summary>
  /// Internal effect names
  /// </summary>
  internal class EffectStateNames : Fusion.Effects.EffectStateNames
  {
    /// <summary>
    /// This state key differs in spelling from EffectNames.RESIDENT_SERIAL_NUMBER, so the effect
    /// name and the state name cannot stand in for each other.
    /// </summary>
    public const string RESIDENT_SERIAL_NUMBER = "Resident_Serial_Number";   
  }
  #endregion
}
