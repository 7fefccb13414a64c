// Stand-in for the memory model of the programming device library Belmerex.Lego2mm2: logical layouts made of
// regions, windows and attributes whose raw values are held in memory (uint, rows x columns, with a valid flag).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public enum AccessEnum { ReadWrite, ReadOnly, Read = ReadOnly, READ_ONLY = ReadOnly }
    public enum MemTypeEnum { Eeprom, Ram, LazyCache }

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

    public class InterpretedValue
    {
        readonly Attribute _attribute;
        internal InterpretedValue(Attribute attribute) { _attribute = attribute; }
        public double Scalar { get => _attribute.CalculateInterpreted(_attribute.RawValue.Scalar); set => _attribute.RawValue.Scalar = _attribute.CalculateRaw(value); }
    }

    public interface IAttributeScalarReadWrite { RawValue RawValue { get; } }
    public interface IAttributeVectorReadWrite { RawValue RawValue { get; } int ColumnCount { get; } }

    public class L2PRegionInfo { public string Name { get; internal set; } public int RegionNo { get; internal set; } }
    public class L2PWindowInfo { public string Name { get; internal set; } public L2PRegionInfo Region { get; internal set; } }
    public class L2PAttributeInfo
    {
        public string Name { get; internal set; }
        public L2PWindowInfo Window { get; internal set; }
        public MemTypeEnum MemType { get; internal set; }
        public AccessEnum FittingAccess { get; internal set; }
    }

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

    public class Window : IEnumerable
    {
        readonly List<Attribute> _attributes = new List<Attribute>();
        public Window(Region region, string name)
        {
            Parent = region;
            L2PWindow = new L2PWindowInfo { Name = name, Region = region.L2PRegion };
            region.Add(this);
        }
        public Region Parent { get; }
        public L2PWindowInfo L2PWindow { get; }
        internal void Add(Attribute attribute) => _attributes.Add(attribute);
        public IEnumerator GetEnumerator() => _attributes.GetEnumerator();

        /// <summary>Writes the window's valid scalar values as &lt;window name&gt;&lt;attribute name&gt;value&lt;/attribute&gt;...</summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("window");
            writer.WriteAttributeString("name", L2PWindow.Name);
            foreach (Attribute a in _attributes)
            {
                if (!a.RawValue.IsValid()) continue;
                writer.WriteStartElement("attribute");
                writer.WriteAttributeString("name", a.L2P.Name);
                writer.WriteString(a.RawValue.Scalar.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>Sets the window's attributes from XML written by WriteXml.</summary>
        public void ReadXml(System.Xml.XPath.XPathNavigator navigator)
        {
            foreach (System.Xml.XPath.XPathNavigator node in navigator.Select("descendant-or-self::attribute"))
            {
                string name = node.GetAttribute("name", "");
                foreach (Attribute a in _attributes) if (a.L2P.Name == name) a.RawValue.Scalar = uint.Parse(node.Value);
            }
        }
    }

    public class Region : IEnumerable
    {
        readonly List<Window> _windows = new List<Window>();
        public Region(LogicalChipLayout layout, string name, string area)
        {
            Layout = layout;
            Key = area + "/" + name;
            L2PRegion = new L2PRegionInfo { Name = name, RegionNo = layout.RegionCount };
            layout.Add(this);
        }
        public LogicalChipLayout Layout { get; }
        public LogicalChipLayout Parent => Layout;
        internal string Key { get; }
        public L2PRegionInfo L2PRegion { get; }
        /// <summary>The region's attributes, as a list the device reads and writes.</summary>
        public AttributeList Attributes { get { var list = new AttributeList(); foreach (Window w in _windows) foreach (Attribute a in w) list.Add(a); return list; } }
        internal void Add(Window window) => _windows.Add(window);
        public IEnumerator GetEnumerator() => _windows.GetEnumerator();
        public void CopyFrom(Region other) => CopyFrom(other, true);
        public void CopyFrom(Region other, bool validOnly)
        {
            var mine = Attributes; var theirs = other.Attributes;
            for (int i = 0; i < mine.Count && i < theirs.Count; i++) mine[i].RawValue.CopyFrom(theirs[i].RawValue, validOnly);
        }
    }

    public class AttributeList : List<Attribute> { }
}
