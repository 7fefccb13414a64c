// Stands in for the Qt 5 headers the native half of the bridge was built with (QtCore: QString,
// QList, QMap, QVector, QArrayData, QFlags, QAtomicInt ...) and for the C++ runtime's type_info,
// all in their 32-bit layouts. The short names are the decompiler's names of template instances.

/// <summary>QArrayData: ref@0, size@4, alloc and capacityReserved@8, offset of the elements@12.</summary>
internal struct QArrayData
{
    public int @ref, size;
    public uint alloc;
    public int offset;

    internal enum AllocationOption { CapacityReserved = 1, Unsharable = 2, RawData = 4, Grow = 8, Default = 0 }
}

/// <summary>QString: one pointer to its QArrayData of UTF-16 code units.</summary>
internal struct QString { public int d; }

/// <summary>QListData: one pointer to its Data.</summary>
internal struct QListData
{
    public int d;

    /// <summary>ref@0, alloc@4, begin@8, end@12, array of 4-byte slots from 16.</summary>
    internal struct Data { public int @ref, alloc, begin, end, array; }
}

/// <summary>QStringList: a QList&lt;QString&gt;.</summary>
internal struct QStringList { public StringList list; }

/// <summary>QList&lt;QString&gt;.</summary>
internal struct StringList { public int d; internal struct Node { public int v; } }
/// <summary>QList&lt;int&gt;.</summary>
internal struct IntList { public int d; internal struct Node { public int v; } }
/// <summary>QList&lt;alohacom::EnvironmentType&gt;.</summary>
internal struct EnvironmentTypeList { public int d; internal struct Node { public int v; } internal struct const_iterator { public int i; } }
/// <summary>QList&lt;alohacom::EnvironmentType&gt; as a second instance.</summary>
internal struct sy { public int d; }

/// <summary>QMapNodeBase: parent pointer with the colour in bit 0 @0, left@4, right@8.</summary>
internal struct QMapNodeBase { public int p, left, right; }
/// <summary>QMapDataBase: ref@0, size@4, header node@8 (its left is the root, @12), mostLeftNode@20.</summary>
internal struct QMapDataBase { public int @ref, size; public QMapNodeBase header; public int mostLeftNode; }

internal struct QAtomicInt { public int value; }
internal struct QFlag { public int i; }
internal struct QLatin1Char { public sbyte ch; }
internal struct QMetaObject { }
internal struct QEventLoop { internal enum ProcessEventsFlag { AllEvents = 0, ExcludeUserInputEvents = 1, ExcludeSocketNotifiers = 2, WaitForMoreEvents = 4 } }
internal struct QMetaType { internal enum TypeFlag { NeedsConstruction = 1, NeedsDestruction = 2, MovableType = 4 } }
namespace QtPrivate { internal struct RefCount { public int atomic; } }

/// <summary>QFlags&lt;QArrayData::AllocationOption&gt;.</summary>
internal struct QArrayDataAllocationOptions { public int i; }
/// <summary>QFlags&lt;QMetaType::TypeFlag&gt;.</summary>
internal struct QMetaTypeTypeFlags { public int i; }
/// <summary>A QFlags over an int.</summary>
internal struct ix { public int i; }
/// <summary>QFlags&lt;QEventLoop::ProcessEventsFlag&gt;.</summary>
internal struct QEventLoopProcessEventsFlags { public int i; }

/// <summary>The C++ runtime's type_info, only ever passed by pointer.</summary>
internal struct type_info { }

namespace basetype
{
    /// <summary>An entry of the product family's enum registries, only ever passed by pointer.</summary>
    internal struct BfEnumItem { }
}
