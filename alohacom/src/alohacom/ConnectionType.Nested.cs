using System.Runtime.InteropServices;

namespace alohacom
{
    // The native layout the bridge's QMap code reads: an Item carries its id at offset 12.
    public partial class ConnectionType
    {
        [StructLayout(LayoutKind.Explicit, Size = 16)] internal struct Item { [FieldOffset(12)] public int id; }
    }
}
