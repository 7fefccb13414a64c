// Stand-in for Belmerex.Lego2mm2.ControlVector, part of the logical chip layouts of the programming device library (the bases of the generated memory maps).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    /// <summary>A vector of region numbers; null where no region is mapped.</summary>
    public class ControlVector
    {
        readonly int?[] _values;
        public ControlVector(int length) { _values = new int?[length]; }
        public int Length => _values.Length;
        public int? this[int index] { get => _values[index]; set => _values[index] = value; }
        internal void CopyFrom(ControlVector other) => Array.Copy(other._values, _values, _values.Length);
        internal void Clear() => Array.Clear(_values, 0, _values.Length);
        internal int?[] Values => _values;
    }
}
