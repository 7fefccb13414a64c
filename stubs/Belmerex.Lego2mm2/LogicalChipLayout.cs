// Stand-in for Belmerex.Lego2mm2.LogicalChipLayout, part of the logical chip layouts of the programming device library (the bases of the generated memory maps).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public abstract class LogicalChipLayout : IEnumerable
    {
        readonly List<Region> _regions = new List<Region>();
        protected LogicalChipLayout(string target, MemTypeEnum memType) { CoreVersion = new CoreVersion { Target = target, Version = 1 }; MemType = memType; }
        public CoreVersion CoreVersion { get; }
        public MemTypeEnum MemType { get; }
        internal int RegionCount => _regions.Count;
        internal void Add(Region region) => _regions.Add(region);
        public IEnumerator GetEnumerator() => _regions.GetEnumerator();
        internal List<Region> Regions => _regions;
        public virtual void SetInvalid() { foreach (Region r in _regions) foreach (Attribute a in r.Attributes) a.RawValue.SetInvalid(); }
        protected void CopyRegionsFrom(LogicalChipLayout other)
        {
            for (int i = 0; i < _regions.Count && i < other._regions.Count; i++) _regions[i].CopyFrom(other._regions[i], false);
        }
        internal virtual IEnumerable<ControlVector> ControlVectors { get { yield break; } }
    }
}
