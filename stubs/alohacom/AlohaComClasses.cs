// Stands in for the native classes of the alohacom library (alohacom::AlohaCom* and their pimpl
// *Impl classes) in their 32-bit layouts: each public class holds a vtable pointer and a
// boost::shared_ptr to its Impl; each Impl holds the gcroot of the Fusion object it wraps.
using System.Runtime.InteropServices;

namespace alohacom
{
    internal struct AlohaComChip { public int vptr; public boost.ChipImplPtr impl; }
    internal struct AlohaComChipFactory { public int vptr; public boost.ChipFactoryImplPtr impl; }
    internal struct AlohaComChipStatus { public int vptr; public boost.ChipStatusImplPtr impl; }
    internal struct AlohaComCommunicationDevice { public int vptr; public boost.CommunicationDeviceImplPtr impl; }
    internal struct AlohaComEffect { public int vptr; public boost.EffectImplPtr impl; }
    internal struct AlohaComEffectState { public int vptr; public boost.EffectStateImplPtr impl; }
    internal struct AlohaComChipSettings { public boost.ChipSettingsImplPtr impl; }
    internal struct AlohaComEnvironment { public int vptr; public boost.ChipFunctionalityImplPtr functionality; public boost.EnvironmentImplPtr impl; }
    internal struct AlohaComGeneralPurpose { public int vptr; public boost.ChipFunctionalityImplPtr functionality; public boost.GeneralPurposeImplPtr impl; }
    internal struct AlohaComDataRecording { public int vptr; public boost.ChipFunctionalityImplPtr functionality; public boost.DataRecordingImplPtr impl; }
    internal struct AlohaComSnapShootLayout { public int vptr; public boost.SnapShootLayoutImplPtr impl; public int number; public byte flag; }
    internal struct AlohaComHIIdentification { public int vptr; public QString targetName; public int targetVersion, manufacturer, HINumber, brandId; }
    internal struct AlohaComProgMediumInfo { public int vptr; public QString name, port, description; public PrgMedium medium; }
    internal struct AlohaComWirelessChipInfo { public int vptr, first, second; }
    internal struct AlohaComDeviceInfo { public int vptr; public uint serialNumber; }
    internal struct AlohaComCpp { public int vptr, value; }
    internal struct AlohaComAccoustics { public int vptr; public boost.AccousticsImplPtr impl; }
    internal struct AlohaComAllPrograms { public int vptr; public boost.AllProgramsImplPtr impl; }
    internal struct AlohaComAutomatics { public int vptr; public boost.AutomaticsImplPtr impl; }
    internal struct AlohaComGainTable { public int vptr; public boost.GainTableImplPtr impl; }
    /// <summary>A QThread of the library, only ever passed by pointer.</summary>
    internal struct AlohaComThread { }
    internal struct Lego2mm2Controller { }
    internal struct RegionType { public int id; }

    internal struct AlohaComChipImpl { public ChipRoot chip; }
    internal struct AlohaComChipFactoryImpl { public ChipFactoryRoot factory; }
    internal struct AlohaComChipStatusImpl { public ChipStatusRoot status; }
    internal struct AlohaComCommunicationDeviceImpl { public CommunicationDeviceRoot device; }
    internal struct AlohaComEffectImpl { public EffectRoot effect; }
    internal struct AlohaComEffectStateImpl { public EffectStateRoot state; }
    internal struct AlohaComChipSettingsImpl { public ChipSettingsRoot settings; }
    internal struct AlohaComChipFunctionalityImpl { public ChipFunctionalityRoot functionality; }
    internal struct AlohaComEnvironmentImpl { public EnvironmentRoot environment; }
    internal struct AlohaComGeneralPurposeImpl { public GeneralPurposeRoot generalPurpose; }
    internal struct AlohaComDataRecordingImpl { public DataRecordingRoot dataRecording; }
    internal struct AlohaComSnapShootLayoutImpl { public SnapShootLayoutRoot layout; }
    internal struct AlohaComAccousticsImpl { public AccousticsRoot accoustics; }
    internal struct AlohaComAllProgramsImpl { public AllProgramsRoot allPrograms; }
    internal struct AlohaComAutomaticsImpl { public AutomaticsRoot automatics; }
    internal struct AlohaComGainTableImpl { public GainTableRoot gainTable; }
    internal struct AlohaComProgramImpl { public ProgramRoot program; }
}
