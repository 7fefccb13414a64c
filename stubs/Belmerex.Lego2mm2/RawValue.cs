// Stand-in for Belmerex.Lego2mm2.RawValue, part of the memory model of the programming device library (a region, window or attribute of a chip layout, its raw values).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public class RawValue
    {
        readonly uint[,] _values;
        readonly bool[,] _valid;
        public RawValue(int rows, int columns) { _values = new uint[rows, columns]; _valid = new bool[rows, columns]; }
        public uint Scalar { get => this[0, 0]; set => this[0, 0] = value; }
        public uint this[int index] { get => this[index / _values.GetLength(1), index % _values.GetLength(1)]; set => this[index / _values.GetLength(1), index % _values.GetLength(1)] = value; }
        public uint this[int row, int column] { get => _values[row, column]; set { _values[row, column] = value; _valid[row, column] = true; } }
        public bool IsValid() => IsValid(0, 0);
        public bool IsValid(int row, int column) => _valid[row, column];
        public void SetInvalid() => Array.Clear(_valid, 0, _valid.Length);
        internal void CopyFrom(RawValue other, bool validOnly)
        {
            for (int r = 0; r < _values.GetLength(0); r++)
                for (int c = 0; c < _values.GetLength(1); c++)
                    if (other._valid[r, c] || !validOnly) { _values[r, c] = other._values[r, c]; _valid[r, c] = other._valid[r, c]; }
        }
        internal uint[,] Values => _values;
    }
}
