// Stands in for the Qt 5 container templates the native half of the bridge instantiated: per value
// type X of alohacom, QMap<X::Id, X::Item*> (map, node, data) and QVector<X> (vector, array data), plus
// QMap<QString, BfEnumItem*> and QMap<int, BfEnumItem*>, all in their 32-bit layouts.

/// <summary>QMap&lt;alohacom::ApplyChangesStrategy::Id, alohacom::ApplyChangesStrategy::Item*&gt;: one pointer to its data; an iterator is one node pointer.</summary>
internal struct ApplyChangesMap { public int d; internal struct iterator { public int i; } internal struct const_iterator { public int i; } }
/// <summary>QMapNode&lt;alohacom::ApplyChangesStrategy::Id, alohacom::ApplyChangesStrategy::Item*&gt;: parent and colour@0, left@4, right@8, key@12, value@16.</summary>
internal struct ApplyChangesMapNode { public QMapNodeBase b; public int key, value; }
/// <summary>QMapData&lt;alohacom::ApplyChangesStrategy::Id, alohacom::ApplyChangesStrategy::Item*&gt;: a QMapDataBase.</summary>
internal struct ApplyChangesMapData { public QMapDataBase b; }
/// <summary>QVector&lt;alohacom::ApplyChangesStrategy&gt;: one pointer to its array data.</summary>
internal struct ApplyChangesVector { public int d; }
/// <summary>QTypedArrayData&lt;alohacom::ApplyChangesStrategy&gt;: a QArrayData header, 4-byte elements.</summary>
internal struct ApplyChangesVectorData { public QArrayData header; }
/// <summary>QMap&lt;alohacom::CommunicationErrors::Id, alohacom::CommunicationErrors::Item*&gt;: one pointer to its data; an iterator is one node pointer.</summary>
internal struct CommunicationErrorsMap { public int d; internal struct iterator { public int i; } internal struct const_iterator { public int i; } }
/// <summary>QMapNode&lt;alohacom::CommunicationErrors::Id, alohacom::CommunicationErrors::Item*&gt;: parent and colour@0, left@4, right@8, key@12, value@16.</summary>
internal struct CommunicationErrorsMapNode { public QMapNodeBase b; public int key, value; }
/// <summary>QMapData&lt;alohacom::CommunicationErrors::Id, alohacom::CommunicationErrors::Item*&gt;: a QMapDataBase.</summary>
internal struct CommunicationErrorsMapData { public QMapDataBase b; }
/// <summary>QVector&lt;alohacom::CommunicationErrors&gt;: one pointer to its array data.</summary>
internal struct CommunicationErrorsVector { public int d; }
/// <summary>QTypedArrayData&lt;alohacom::CommunicationErrors&gt;: a QArrayData header, 4-byte elements.</summary>
internal struct CommunicationErrorsVectorData { public QArrayData header; }
/// <summary>QMap&lt;alohacom::ConnectionErrors::Id, alohacom::ConnectionErrors::Item*&gt;: one pointer to its data; an iterator is one node pointer.</summary>
internal struct ConnectionErrorsMap { public int d; internal struct iterator { public int i; } internal struct const_iterator { public int i; } }
/// <summary>QMapNode&lt;alohacom::ConnectionErrors::Id, alohacom::ConnectionErrors::Item*&gt;: parent and colour@0, left@4, right@8, key@12, value@16.</summary>
internal struct ConnectionErrorsMapNode { public QMapNodeBase b; public int key, value; }
/// <summary>QMapData&lt;alohacom::ConnectionErrors::Id, alohacom::ConnectionErrors::Item*&gt;: a QMapDataBase.</summary>
internal struct ConnectionErrorsMapData { public QMapDataBase b; }
/// <summary>QMapNode&lt;alohacom::ConnectionType::Id, alohacom::ConnectionType::Item*&gt;: parent and colour@0, left@4, right@8, key@12, value@16.</summary>
internal struct ConnectionTypeMapNode { public QMapNodeBase b; public int key, value; }
/// <summary>QMapData&lt;alohacom::ConnectionType::Id, alohacom::ConnectionType::Item*&gt;: a QMapDataBase.</summary>
internal struct ConnectionTypeMapData { public QMapDataBase b; }
/// <summary>QVector&lt;alohacom::ConnectionType&gt;: one pointer to its array data.</summary>
internal struct ConnectionTypeVector { public int d; }
/// <summary>QTypedArrayData&lt;alohacom::ConnectionType&gt;: a QArrayData header, 4-byte elements.</summary>
internal struct ConnectionTypeVectorData { public QArrayData header; }
/// <summary>QMap&lt;alohacom::DataSource::Id, alohacom::DataSource::Item*&gt;: one pointer to its data; an iterator is one node pointer.</summary>
internal struct DataSourceMap { public int d; internal struct iterator { public int i; } internal struct const_iterator { public int i; } }
/// <summary>QMapNode&lt;alohacom::DataSource::Id, alohacom::DataSource::Item*&gt;: parent and colour@0, left@4, right@8, key@12, value@16.</summary>
internal struct DataSourceMapNode { public QMapNodeBase b; public int key, value; }
/// <summary>QMapData&lt;alohacom::DataSource::Id, alohacom::DataSource::Item*&gt;: a QMapDataBase.</summary>
internal struct DataSourceMapData { public QMapDataBase b; }
/// <summary>QVector&lt;alohacom::DataSource&gt;: one pointer to its array data.</summary>
internal struct DataSourceVector { public int d; }
/// <summary>QTypedArrayData&lt;alohacom::DataSource&gt;: a QArrayData header, 4-byte elements.</summary>
internal struct DataSourceVectorData { public QArrayData header; }
/// <summary>QMap&lt;alohacom::EffectStatus::Id, alohacom::EffectStatus::Item*&gt;: one pointer to its data; an iterator is one node pointer.</summary>
internal struct EffectStatusMap { public int d; internal struct iterator { public int i; } internal struct const_iterator { public int i; } }
/// <summary>QMapNode&lt;alohacom::EffectStatus::Id, alohacom::EffectStatus::Item*&gt;: parent and colour@0, left@4, right@8, key@12, value@16.</summary>
internal struct EffectStatusMapNode { public QMapNodeBase b; public int key, value; }
/// <summary>QMapData&lt;alohacom::EffectStatus::Id, alohacom::EffectStatus::Item*&gt;: a QMapDataBase.</summary>
internal struct EffectStatusMapData { public QMapDataBase b; }
/// <summary>QVector&lt;alohacom::EffectStatus&gt;: one pointer to its array data.</summary>
internal struct EffectStatusVector { public int d; }
/// <summary>QTypedArrayData&lt;alohacom::EffectStatus&gt;: a QArrayData header, 4-byte elements.</summary>
internal struct EffectStatusVectorData { public QArrayData header; }
/// <summary>QMap&lt;alohacom::EnvironmentType::Id, alohacom::EnvironmentType::Item*&gt;: one pointer to its data; an iterator is one node pointer.</summary>
internal struct EnvironmentTypeMap { public int d; internal struct iterator { public int i; } internal struct const_iterator { public int i; } }
/// <summary>QMapNode&lt;alohacom::EnvironmentType::Id, alohacom::EnvironmentType::Item*&gt;: parent and colour@0, left@4, right@8, key@12, value@16.</summary>
internal struct EnvironmentTypeMapNode { public QMapNodeBase b; public int key, value; }
/// <summary>QMapData&lt;alohacom::EnvironmentType::Id, alohacom::EnvironmentType::Item*&gt;: a QMapDataBase.</summary>
internal struct EnvironmentTypeMapData { public QMapDataBase b; }
/// <summary>QVector&lt;alohacom::EnvironmentType&gt;: one pointer to its array data.</summary>
internal struct EnvironmentTypeVector { public int d; }
/// <summary>QTypedArrayData&lt;alohacom::EnvironmentType&gt;: a QArrayData header, 4-byte elements.</summary>
internal struct EnvironmentTypeVectorData { public QArrayData header; }
/// <summary>QMap&lt;alohacom::ErrorType::Id, alohacom::ErrorType::Item*&gt;: one pointer to its data; an iterator is one node pointer.</summary>
internal struct ErrorTypeMap { public int d; internal struct iterator { public int i; } internal struct const_iterator { public int i; } }
/// <summary>QMapNode&lt;alohacom::ErrorType::Id, alohacom::ErrorType::Item*&gt;: parent and colour@0, left@4, right@8, key@12, value@16.</summary>
internal struct ErrorTypeMapNode { public QMapNodeBase b; public int key, value; }
/// <summary>QMapData&lt;alohacom::ErrorType::Id, alohacom::ErrorType::Item*&gt;: a QMapDataBase.</summary>
internal struct ErrorTypeMapData { public QMapDataBase b; }
/// <summary>QVector&lt;alohacom::ErrorType&gt;: one pointer to its array data.</summary>
internal struct ErrorTypeVector { public int d; }
/// <summary>QTypedArrayData&lt;alohacom::ErrorType&gt;: a QArrayData header, 4-byte elements.</summary>
internal struct ErrorTypeVectorData { public QArrayData header; }
/// <summary>QMap&lt;alohacom::MemoryType::Id, alohacom::MemoryType::Item*&gt;: one pointer to its data; an iterator is one node pointer.</summary>
internal struct MemoryTypeMap { public int d; internal struct iterator { public int i; } internal struct const_iterator { public int i; } }
/// <summary>QMapNode&lt;alohacom::MemoryType::Id, alohacom::MemoryType::Item*&gt;: parent and colour@0, left@4, right@8, key@12, value@16.</summary>
internal struct MemoryTypeMapNode { public QMapNodeBase b; public int key, value; }
/// <summary>QMapData&lt;alohacom::MemoryType::Id, alohacom::MemoryType::Item*&gt;: a QMapDataBase.</summary>
internal struct MemoryTypeMapData { public QMapDataBase b; }
/// <summary>QVector&lt;alohacom::MemoryType&gt;: one pointer to its array data.</summary>
internal struct MemoryTypeVector { public int d; }
/// <summary>QTypedArrayData&lt;alohacom::MemoryType&gt;: a QArrayData header, 4-byte elements.</summary>
internal struct MemoryTypeVectorData { public QArrayData header; }
/// <summary>QMap&lt;alohacom::MiscErrors::Id, alohacom::MiscErrors::Item*&gt;: one pointer to its data; an iterator is one node pointer.</summary>
internal struct MiscErrorsMap { public int d; internal struct iterator { public int i; } internal struct const_iterator { public int i; } }
/// <summary>QMapNode&lt;alohacom::MiscErrors::Id, alohacom::MiscErrors::Item*&gt;: parent and colour@0, left@4, right@8, key@12, value@16.</summary>
internal struct MiscErrorsMapNode { public QMapNodeBase b; public int key, value; }
/// <summary>QMapData&lt;alohacom::MiscErrors::Id, alohacom::MiscErrors::Item*&gt;: a QMapDataBase.</summary>
internal struct MiscErrorsMapData { public QMapDataBase b; }
/// <summary>QVector&lt;alohacom::MiscErrors&gt;: one pointer to its array data.</summary>
internal struct MiscErrorsVector { public int d; }
/// <summary>QTypedArrayData&lt;alohacom::MiscErrors&gt;: a QArrayData header, 4-byte elements.</summary>
internal struct MiscErrorsVectorData { public QArrayData header; }
/// <summary>QMap&lt;alohacom::PrgMedium::Id, alohacom::PrgMedium::Item*&gt;: one pointer to its data; an iterator is one node pointer.</summary>
internal struct PrgMediumMap { public int d; internal struct iterator { public int i; } internal struct const_iterator { public int i; } }
/// <summary>QMapNode&lt;alohacom::PrgMedium::Id, alohacom::PrgMedium::Item*&gt;: parent and colour@0, left@4, right@8, key@12, value@16.</summary>
internal struct PrgMediumMapNode { public QMapNodeBase b; public int key, value; }
/// <summary>QMapData&lt;alohacom::PrgMedium::Id, alohacom::PrgMedium::Item*&gt;: a QMapDataBase.</summary>
internal struct PrgMediumMapData { public QMapDataBase b; }
/// <summary>QVector&lt;alohacom::PrgMedium&gt;: one pointer to its array data.</summary>
internal struct PrgMediumVector { public int d; }
/// <summary>QTypedArrayData&lt;alohacom::PrgMedium&gt;: a QArrayData header, 4-byte elements.</summary>
internal struct PrgMediumVectorData { public QArrayData header; }
/// <summary>QMap&lt;QString, basetype::BfEnumItem*&gt;: one pointer to its data; an iterator is one node pointer.</summary>
internal struct StringKeyMap { public int d; internal struct iterator { public int i; } internal struct const_iterator { public int i; } }
/// <summary>QMapNode&lt;QString, basetype::BfEnumItem*&gt;: parent and colour@0, left@4, right@8, key@12, value@16.</summary>
internal struct StringKeyMapNode { public QMapNodeBase b; public int key, value; }
/// <summary>QMapData&lt;QString, basetype::BfEnumItem*&gt;: a QMapDataBase.</summary>
internal struct StringKeyMapData { public QMapDataBase b; }
/// <summary>QMap&lt;int, basetype::BfEnumItem*&gt;: one pointer to its data; an iterator is one node pointer.</summary>
internal struct IntKeyMap { public int d; internal struct iterator { public int i; } internal struct const_iterator { public int i; } }
/// <summary>QMapNode&lt;int, basetype::BfEnumItem*&gt;: parent and colour@0, left@4, right@8, key@12, value@16.</summary>
internal struct IntKeyMapNode { public QMapNodeBase b; public int key, value; }
/// <summary>QMapData&lt;int, basetype::BfEnumItem*&gt;: a QMapDataBase.</summary>
internal struct IntKeyMapData { public QMapDataBase b; }
