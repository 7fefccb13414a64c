/*
 * Declares the lookup contract for environments keyed by eENVIRONMENT_TYPE, two internal enums for
 * reset and current-state choices, the region categories that effects report, and a parameterless
 * delegate returning int.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System.Collections;
using Fusion.Effects;
using Belmerex.BaseTypes;

namespace Fusion
{
    public interface IEnvironmentProvider
    {
        ICollection<eENVIRONMENT_TYPE> EnvironmentList { get; }
        IEnvironment GetIEnvironment(eENVIRONMENT_TYPE environmentID);
    }

    internal enum eRESET_RECORDED_DATA_TYPE
    {
        RESET,
        RESET_REPAIR
    }

    internal enum eCURRENT_STATE
    {
        NOT_CURRENT,
        CURRENT_REGION,
        CURRENT_REGION_AND_SETTINGS
    }

    /// <summary>
    /// IEffect.EffectType reports one of these categories for each effect.
    /// </summary>
    public enum eRegionType
    {
        FIXED,
        PROG,
        MODE,
        MISC,
        ENV,
        GLOB,
    }
} // Fusion

namespace Fusion.Effects
{
    public delegate int SpecialSettings();
}
