// Stands in for the value types of the native alohacom library (alohacom::ApplyChangesStrategy ...):
// each is one 4-byte id (-1234567 when unset), with its Id enum, the Item its registry maps an id to
// (id at 12) and the Registry that holds those items in a QMap. Enum members are not known.
using System.Runtime.InteropServices;

namespace alohacom
{
    internal struct ApplyChangesStrategy
    {
        public int id;
        internal enum Id { }
        [StructLayout(LayoutKind.Explicit, Size = 16)] internal struct Item { [FieldOffset(12)] public int id; }
        internal struct Registry { public int items; }
    }
    internal struct CommunicationErrors
    {
        public int id;
        internal enum Id { }
        [StructLayout(LayoutKind.Explicit, Size = 16)] internal struct Item { [FieldOffset(12)] public int id; }
        internal struct Registry { public int items; }
    }
    internal struct DataSource
    {
        public int id;
        internal enum Id { }
        [StructLayout(LayoutKind.Explicit, Size = 16)] internal struct Item { [FieldOffset(12)] public int id; }
        internal struct Registry { public int items; }
    }
    internal struct EffectStatus
    {
        public int id;
        internal enum Id { }
        [StructLayout(LayoutKind.Explicit, Size = 16)] internal struct Item { [FieldOffset(12)] public int id; }
        internal struct Registry { public int items; }
    }
    internal struct EnvironmentType
    {
        public int id;
        internal enum Id { }
        [StructLayout(LayoutKind.Explicit, Size = 16)] internal struct Item { [FieldOffset(12)] public int id; }
        internal struct Registry { public int items; }
    }
    internal struct ErrorType
    {
        public int id;
        internal enum Id { }
        [StructLayout(LayoutKind.Explicit, Size = 16)] internal struct Item { [FieldOffset(12)] public int id; }
        internal struct Registry { public int items; }
    }
    internal struct FittingMode
    {
        public int id;
        internal enum Id { }
        [StructLayout(LayoutKind.Explicit, Size = 16)] internal struct Item { [FieldOffset(12)] public int id; }
        internal struct Registry { public int items; }
    }
    internal struct MemoryType
    {
        public int id;
        internal enum Id { }
        [StructLayout(LayoutKind.Explicit, Size = 16)] internal struct Item { [FieldOffset(12)] public int id; }
        internal struct Registry { public int items; }
    }
    internal struct MiscErrors
    {
        public int id;
        internal enum Id { }
        [StructLayout(LayoutKind.Explicit, Size = 16)] internal struct Item { [FieldOffset(12)] public int id; }
        internal struct Registry { public int items; }
    }
    internal struct PrgMedium
    {
        public int id;
        internal enum Id { }
        [StructLayout(LayoutKind.Explicit, Size = 16)] internal struct Item { [FieldOffset(12)] public int id; }
        internal struct Registry { public int items; }
    }

}
