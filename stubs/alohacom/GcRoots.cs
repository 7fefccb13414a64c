// Stands in for gcroot<T^> of the C++/CLI runtime (msclr): a native slot holding a GCHandle to a
// managed Fusion object, as a 4-byte int in the 32-bit layout. The short names are the decompiler's.
// The slots of AutomaticsRoot and EnvironmentRoot are read and written pointer-size by every helper, so they are declared so.
using System;

/// <summary>gcroot&lt;Fusion::IChipFactory^&gt;</summary>
internal struct ChipFactoryRoot { public int handle; }
/// <summary>gcroot&lt;Fusion::ICommunicationDevice^&gt;</summary>
internal struct CommunicationDeviceRoot { public int handle; }
/// <summary>gcroot&lt;Fusion::IChip^&gt;</summary>
internal struct ChipRoot { public int handle; }
/// <summary>gcroot&lt;Fusion::IChipFunctionality^&gt;</summary>
internal struct ChipFunctionalityRoot { public int handle; }
/// <summary>gcroot&lt;Fusion::Effects::IEffect^&gt;</summary>
internal struct EffectRoot { public int handle; }
/// <summary>gcroot&lt;Fusion::IAccoustics^&gt;</summary>
internal struct AccousticsRoot { public int handle; }
/// <summary>gcroot&lt;Fusion::IGeneralPurpose^&gt;</summary>
internal struct GeneralPurposeRoot { public int handle; }
/// <summary>gcroot&lt;Fusion::IChipStatus^&gt;</summary>
internal struct ChipStatusRoot { public int handle; }
/// <summary>gcroot&lt;Fusion::IDataRecording^&gt;</summary>
internal struct DataRecordingRoot { public int handle; }
/// <summary>gcroot&lt;Fusion::SnapShootLayout^&gt;</summary>
internal struct SnapShootLayoutRoot { public int handle; }
/// <summary>gcroot&lt;Fusion::IChipSettings^&gt;</summary>
internal struct ChipSettingsRoot { public int handle; }
/// <summary>gcroot&lt;Fusion::IAllPrograms^&gt;</summary>
internal struct AllProgramsRoot { public int handle; }
/// <summary>gcroot&lt;Fusion::HIIdentification^&gt;</summary>
internal struct IdentificationRoot { public int handle; }
/// <summary>gcroot&lt;Fusion::Effects::IEffectState^&gt;</summary>
internal struct EffectStateRoot { public int handle; }
/// <summary>gcroot&lt;Fusion::IGainTable^&gt;</summary>
internal struct GainTableRoot { public int handle; }
/// <summary>gcroot&lt;Fusion::IProgram^&gt;</summary>
internal struct ProgramRoot { public int handle; }
/// <summary>gcroot&lt;Fusion::IAutomatics^&gt;</summary>
internal struct AutomaticsRoot { public IntPtr handle; }
/// <summary>gcroot&lt;Fusion::IEnvironment^&gt;</summary>
internal struct EnvironmentRoot { public IntPtr handle; }
/// <summary>gcroot&lt;T^&gt;</summary>
internal struct adn { public int handle; }
/// <summary>gcroot&lt;T^&gt;</summary>
internal struct adp { public int handle; }
