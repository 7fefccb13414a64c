// Stands in for gcroot<T^> of the C++/CLI runtime (msclr): a native slot holding a GCHandle to a
// managed Fusion object, as a 4-byte int in the 32-bit layout. The short names are the decompiler's.
// The slots of sv and sw are read and written pointer-size by every helper, so they are declared so.
using System;

/// <summary>gcroot&lt;Fusion::IChipFactory^&gt;</summary>
internal struct abf { public int handle; }
/// <summary>gcroot&lt;Fusion::ICommunicationDevice^&gt;</summary>
internal struct abe { public int handle; }
/// <summary>gcroot&lt;Fusion::IChip^&gt;</summary>
internal struct abd { public int handle; }
/// <summary>gcroot&lt;Fusion::IChipFunctionality^&gt;</summary>
internal struct oq { public int handle; }
/// <summary>gcroot&lt;Fusion::Effects::IEffect^&gt;</summary>
internal struct abt { public int handle; }
/// <summary>gcroot&lt;Fusion::IAccoustics^&gt;</summary>
internal struct op { public int handle; }
/// <summary>gcroot&lt;Fusion::IGeneralPurpose^&gt;</summary>
internal struct abz { public int handle; }
/// <summary>gcroot&lt;Fusion::IChipStatus^&gt;</summary>
internal struct aca { public int handle; }
/// <summary>gcroot&lt;Fusion::IDataRecording^&gt;</summary>
internal struct acb { public int handle; }
/// <summary>gcroot&lt;Fusion::SnapShootLayout^&gt;</summary>
internal struct acd { public int handle; }
/// <summary>gcroot&lt;Fusion::IChipSettings^&gt;</summary>
internal struct acc { public int handle; }
/// <summary>gcroot&lt;Fusion::IAllPrograms^&gt;</summary>
internal struct rt { public int handle; }
/// <summary>gcroot&lt;Fusion::HIIdentification^&gt;</summary>
internal struct ado { public int handle; }
/// <summary>gcroot&lt;Fusion::Effects::IEffectState^&gt;</summary>
internal struct afc { public int handle; }
/// <summary>gcroot&lt;Fusion::IGainTable^&gt;</summary>
internal struct agb { public int handle; }
/// <summary>gcroot&lt;Fusion::IProgram^&gt;</summary>
internal struct ru { public int handle; }
/// <summary>gcroot&lt;Fusion::IAutomatics^&gt;</summary>
internal struct sv { public IntPtr handle; }
/// <summary>gcroot&lt;Fusion::IEnvironment^&gt;</summary>
internal struct sw { public IntPtr handle; }
/// <summary>gcroot&lt;T^&gt;</summary>
internal struct adn { public int handle; }
/// <summary>gcroot&lt;T^&gt;</summary>
internal struct adp { public int handle; }
