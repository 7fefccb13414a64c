/*
 * Defines the public contracts through which callers reach a chip: lookup by functionality kind,
 * settings import and export as strings or XML, live status with polling, gain tables,
 * general-purpose controls and per-program access. IGeneralPurpose and IProgram both extend
 * IChipFunctionality and IEffectProvider, so each also hands out its effects by name.
 * IProgramProvider mirrors the number list and lookup of the static ProgramProvider.
 */
using System;
using System.Collections.Generic;
using Fusion.Effects;

namespace Fusion
{
    public interface IChipFunctionalityProvider
    {
        ICollection<eCHIP_FUNCTIONALITY> ChipFunctionalityList { get; }
        IChipFunctionality GetChipFunctionality(eCHIP_FUNCTIONALITY chipFunctionality);
    }

    /// <summary>
    /// Settings travel as strings: the load and repair calls name where the text comes from through
    /// eDATA_SOURCE, while the XML calls pick EEPROM or RAM through eMEMORY_TYPE and the set and
    /// write calls return an int result.
    /// </summary>
    public interface IChipSettings
    {
        void LoadOffChipSettings(string settingsName, eDATA_SOURCE dataSource);
        void LoadSettings(string settings, eDATA_SOURCE dataSource);
        void SaveSettings(string settings, bool simulationSettings);
        string GetSettingsAsXML(bool simulationSettings);
        string GetXMLSettings(string Settings, eMEMORY_TYPE memoryType);
        string ReadXMLSettings(string Settings, eMEMORY_TYPE memoryType);
        int SetXMLSettings(string Settings, eMEMORY_TYPE memoryType);
        int WriteXMLSettings(string Settings, eMEMORY_TYPE memoryType);
        void RepairSettings(string RepairSettings, eDATA_SOURCE dataSource);
    }

    /// <summary>
    /// Status can be refreshed once with ReadChipStatus or repeatedly between StartAsyncStatusRead
    /// and StopAsyncStatusRead, with PollingPeriod as the one settable member.
    /// </summary>
    public interface IChipStatus
    {
        bool Mute { get; }
        int Program { get; }
        int Mode { get; }
        eENVIRONMENT_TYPE Environment { get; }
        ePST_GROUP CurrentPST { get; }
        int BatteryLevel { get; }
        bool BatteryWarning { get; }
        bool BatteryLow { get; }
        int SessionID { get; }
        int PollingPeriod { get; set; }
        void ReadChipStatus();
        void ForceReconnection();
        void StartAsyncStatusRead();
        void StopAsyncStatusRead();
    }

    /// <summary>
    /// A table value is addressed by a frequency index and then an input-level index; CopyFrom
    /// fills an existing table, while Clone from ICloneable yields a new object.
    /// </summary>
    public interface IGainTable : ICloneable
    {
        List<InputLevel> Frequence { get; }
        int FrequenceSize { get; }
        int InputLevelSize { get; }
        void CopyFrom(IGainTable other);
        void SetValue(int frequency_index, int input_level_index, int value);
        int GetValue(int frequency_index, int input_level_index);
    }

    public interface IGeneralPurpose : IChipFunctionality, IEffectProvider
    {
        void Mute(bool bMute);
        string GetStatus();
        bool HasFactorySettings();
        string SetSignature();
        void SignatureSeal(bool seal);
        void DemonstrateAudibleIndicator(eAUDIBLE_INDICATOR indicator);
        void DemonstrateVisualIndicator(eVISUAL_INDICATOR indicator);
        void MakeBranding();
        void ResetStreaming();
        void SetFittingMode(eFITTING_MODE fittingMode);
        eFITTING_MODE GetFittingMode();
    }

    /// <summary>
    /// Gain tables are reached by tableIndex, with GainTablesCount giving how many a program holds.
    /// </summary>
    public interface IProgram : IChipFunctionality, IEffectProvider
    {
        IAutomatics Automatics { get; }
        int GainTablesCount { get; }
        void ActivateProgram();
        bool IsActive();
        void SetGain(int tableIndex, IGainTable gainTable);
        IGainTable GetGain(int tableIndex);
    }

    public interface IProgramProvider
    {
        ICollection<int> ProgramNumberList { get; }
        IProgram GetIProgram(int programNumber);
    }
} // namespace Fusion
