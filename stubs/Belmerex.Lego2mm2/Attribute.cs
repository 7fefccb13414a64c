// Stand-in for Belmerex.Lego2mm2.Attribute, part of the memory model of the programming device library (a region, window or attribute of a chip layout, its raw values).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    /// <summary>One named register of a window: rows x columns raw values.</summary>
    public class Attribute : IAttributeScalarReadWrite, IAttributeVectorReadWrite
    {
        public Attribute(Window window, string name, int rows = 1, int columns = 1, AccessEnum access = AccessEnum.ReadWrite)
        {
            Parent = window;
            RowCount = rows;
            ColumnCount = columns;
            RawValue = new RawValue(rows, columns);
            InterpretedValue = new InterpretedValue(this);
            L2P = new L2PAttributeInfo { Name = name, Window = window.L2PWindow, MemType = window.Parent.Layout.MemType, FittingAccess = access };
            window.Add(this);
        }
        public Window Parent { get; }
        public L2PAttributeInfo L2P { get; }
        public RawValue RawValue { get; }
        public InterpretedValue InterpretedValue { get; }
        public int RowCount { get; }
        public int ColumnCount { get; }
        internal string Key => Parent.Parent.Key + "/" + Parent.L2PWindow.Name + "/" + L2P.Name;
        public double CalculateInterpreted(uint raw) => raw;
        public uint CalculateRaw(double interpreted) => (uint)Math.Round(interpreted);
    }
}
