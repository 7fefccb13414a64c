using System.Runtime.InteropServices;

namespace alohacom
{
    // The native layouts the bridge's QMap code reads: an Item carries its id at offset 12, a
    // Registry holds the QMap of its items.
    public partial class ConnectionErrors
    {
        [StructLayout(LayoutKind.Explicit, Size = 16)] internal struct Item { [FieldOffset(12)] public int id; }
        internal struct Registry { public int items; }
    }
}
