// Stands in for the out-of-line methods of the native alohacom *Impl classes that the bridge's
// chip, chip-status, effect and effect-state wrappers call: each takes the Fusion object out of the
// Impl's gcroot and calls the matching member of Fusion's public interface. Impl pointers arrive as
// 32-bit ints, so these run only in a 32-bit process.
using Fusion;
using Fusion.Effects;

internal unsafe partial class Module1
{
    private static IChip ChipOf(alohacom.AlohaComChipImpl* impl) => GetChip(&impl->chip);
    private static IChipStatus StatusOf(int impl) => GetChipStatus(&((alohacom.AlohaComChipStatusImpl*)impl)->status);
    private static IEffect EffectOf(int impl) => GetTarget(&((alohacom.AlohaComEffectImpl*)impl)->effect);
    private static IEffectState StateOf(int impl) => GetTarget(&((alohacom.AlohaComEffectStateImpl*)impl)->state);

    internal static void ChipImplCheckIdentification(alohacom.AlohaComChipImpl* impl, bool connected) => ChipOf(impl).CheckIdentification(connected);
    internal static bool ChipImplReadEeprom(alohacom.AlohaComChipImpl* impl) => ChipOf(impl).ReadEeprom();
    internal static void ChipImplWriteEeprom(alohacom.AlohaComChipImpl* impl) => ChipOf(impl).WriteEeprom();
    internal static void ChipImplApplyAsOriginalSettings(alohacom.AlohaComChipImpl* impl) => ChipOf(impl).ApplyAsOriginalSettings();
    internal static void ChipImplRestoreOriginalSettings(alohacom.AlohaComChipImpl* impl) => ChipOf(impl).RestoreOriginalSettings();
    internal static void ChipImplInvalidateSettings(alohacom.AlohaComChipImpl* impl) => ChipOf(impl).InvalidateSettings();
    internal static void ChipImplInitializeFittingSession(alohacom.AlohaComChipImpl* impl) => ChipOf(impl).InitializeFittingSession();
    internal static void ChipImplCloseFittingSession(alohacom.AlohaComChipImpl* impl) => ChipOf(impl).CloseFittingSession();
    internal static void ChipImplApplyChanges(alohacom.AlohaComChipImpl* impl, alohacom.ApplyChangesStrategy changeStrategy) => ChipOf(impl).ApplyChanges((eAPPLY_CHANGES_STRATEGY)changeStrategy.id);
    internal static void ChipImplApplyProgramChanges(alohacom.AlohaComChipImpl* impl, int programNumber, bool makeAudible) => ChipOf(impl).ApplyProgramChanges(programNumber, makeAudible);
    internal static int ChipImplApplyNextChanges(alohacom.AlohaComChipImpl* impl) => ChipOf(impl).ApplyNextChanges();

    internal static void ChipStatusImplReadChipStatus(int impl) => StatusOf(impl).ReadChipStatus();
    internal static void ChipStatusImplForceReconnection(int impl) => StatusOf(impl).ForceReconnection();
    internal static void ChipStatusImplStartAsyncStatusRead(int impl) => StatusOf(impl).StartAsyncStatusRead();
    internal static void ChipStatusImplStopAsyncStatusRead(int impl) => StatusOf(impl).StopAsyncStatusRead();

    internal static void EffectImplEffectType(int impl, alohacom.RegionType* type) => type->id = (int)EffectOf(impl).EffectType;
    internal static bool EffectImplIsFormula(int impl) => EffectOf(impl).IsFormula;

    internal static void EffectStateImplSetEffectState(int impl) => StateOf(impl).SetEffectSate();
    internal static int EffectStateImplSetStateSettings(int impl, QString* settings, alohacom.MemoryType memoryType) => StateOf(impl).SetStateSettings(QStringText(settings), (eMEMORY_TYPE)memoryType.id);
    internal static bool EffectStateImplIsCurrentState(int impl) => StateOf(impl).IsCurrentState();
    internal static void EffectStateImplMakeStateAudible(int impl) => StateOf(impl).MakeStateAudible();
    internal static void EffectStateImplMakeStateAudibleOnly(int impl) => StateOf(impl).MakeStateAudibleOnly();
    internal static void EffectStateImplReadStateSettings(int impl) => StateOf(impl).ReadStateSettings();
    internal static void EffectStateImplReadAudibleStateSettings(int impl) => StateOf(impl).ReadAudibleStateSettings();
    internal static void EffectStateImplWriteAudibleStateSettings(int impl, alohacom.MemoryType sourceLayout) => StateOf(impl).WriteAudibleStateSettings((eMEMORY_TYPE)sourceLayout.id);
}
