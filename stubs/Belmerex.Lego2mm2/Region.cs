// Stand-in for Belmerex.Lego2mm2.Region, part of the memory model of the programming device library (a region, window or attribute of a chip layout, its raw values).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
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
}
