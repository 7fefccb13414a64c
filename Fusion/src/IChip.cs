/*
 * Cloneable chip contract that groups a communication device, identification data and
 * sub-interfaces for programs, acoustics, general purpose, data recording, status and settings.
 * Beside these it exposes connection queries, EEPROM read and write, change application, layout
 * copying, simulation snapshots, original-settings handling and fitting-session open and close.
 * Change application repeats the IChangeHandler signatures, though IChip does not inherit that
 * interface.
 */
using System;

namespace Fusion
{
  public interface IChip : ICloneable
  {
    ICommunicationDevice CommunicationDevice { get; set; }
    HIIdentification HIIdentification { get; }
    IAllPrograms IAllPrograms { get; }
    IAccoustics IAccoustics { get; }
    IGeneralPurpose IGeneralPurpose { get; }
    IDataRecording IDataRecording { get; }
    IChipStatus IChipStatus { get; }
    IChipSettings IChipSettings { get; }

    bool IsConnected();
    bool IsReconnecting();
    void CheckIdentification(bool Connected);
    bool ReadEeprom();
    void WriteEeprom();
    void ApplyChanges(eAPPLY_CHANGES_STRATEGY changeStrategy);
    void ApplyProgramChanges(int programNumber, bool makeAudible);
    int ApplyNextChanges();
    void CopyLayoutFrom(IChip chip, eMEMORY_TYPE memory_type);
    SnapShootLayout GetSimulationSnapShoot();
    void CopySimulationLayoutFromSnapShoot(SnapShootLayout SnapShoot);
    void ApplyAsOriginalSettings();
    void RestoreOriginalSettings();
    void InvalidateSettings();
    void InitializeFittingSession();
    void CloseFittingSession();
    void ReplicateEffectsFrom(IChip chip);
  }
}
