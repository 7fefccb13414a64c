/*
 * Declares a two-level lookup of named effects and their named states. An IEffectProvider hands
 * out IEffect objects by name, and each IEffect, being itself an IEffectStateProvider, hands out
 * IEffectState objects by name.
 */
using System.Collections.Generic;

namespace Fusion.Effects
{
    public interface IEffectProvider
    {
        ICollection<string> EffectNameList { get; }
        IEffect GetIEffect(string EffectName);
    }

    public interface IEffectStateProvider
    {
        ICollection<string> StateNameList { get; }
        IEffectState GetIEffectState(string EffectName);
    }

    public interface IEffect : IEffectStateProvider
    {
        string EffectName { get; }
        eRegionType EffectType { get; }
        bool IsFormula { get; }
        string GetCurrentState();
        /// <summary>
        /// The returned eEFFECT_STATUS tells whether the named state could be applied.
        /// </summary>
        eEFFECT_STATUS SetEffectState(string stateName);
        bool Equals(IEffect effect);
        void CopyCurrentStateFrom(IEffect effect);
    }

    public interface IEffectState
    {
        string StateName { get; }
        void SetEffectSate();
        int SetStateSettings(string settings, eMEMORY_TYPE memoryType);
        string GetStateSettings(eMEMORY_TYPE memoryType);
        bool IsCurrentState();
        void MakeStateAudible();
        void MakeStateAudibleOnly();
        void ReadStateSettings();
        void ReadAudibleStateSettings();
        void WriteAudibleStateSettings(eMEMORY_TYPE SourceLayout);
        void CopyStateFrom(IEffect effect);
    }
} // namespace Fusion.Effects
