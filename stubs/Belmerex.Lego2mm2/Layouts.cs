// Stand-in for the logical chip layouts of Belmerex.Lego2mm2 (the bases of the generated memory maps): the regions
// of one chip memory, its control vectors (program / mode to region mapping) and its core version.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public class CoreVersion
    {
        public string Target { get; set; }
        public int Version { get; set; }
        public int Revision { get; set; }
        public int Reference { get; set; }
        public string Date { get; set; } = "";
        public static implicit operator int(CoreVersion version) => version.Version;
    }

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

    public class ProgramModeControlVector : ControlVector { public ProgramModeControlVector(int length) : base(length) { } }

    /// <summary>A part of a layout (fixed, miscellaneous, a program or a mode) that holds regions.</summary>
    public class Area
    {
        public Area(LogicalChipLayout layout, string name) { Layout = layout; Name = name; }
        public LogicalChipLayout Layout { get; }
        public string Name { get; }
    }

    public class FixedContainer : Area
    {
        public FixedContainer(LogicalChipLayout layout, int controlLength) : base(layout, "Fixed") { ControlVector = new ControlVector(controlLength); }
        public ControlVector ControlVector { get; }
    }

    public class ModeContainer : Area
    {
        public ModeContainer(LogicalChipLayout layout, string name, int controlLength) : base(layout, name) { ControlVector = new ControlVector(controlLength); }
        public ControlVector ControlVector { get; }
    }

    public class ProgramContainer : ModeContainer
    {
        public ProgramContainer(LogicalChipLayout layout, string name, int controlLength, int modes) : base(layout, name, controlLength) { ProgramModeVector = new ProgramModeControlVector(modes); }
        public ProgramModeControlVector ProgramModeVector { get; }
    }

    public class AreaList<T> : IEnumerable<T> where T : Area
    {
        protected readonly List<T> _items = new List<T>();
        public AreaList(int count, Func<int, T> create) { for (int i = 0; i < count; i++) _items.Add(create(i)); }
        public int Count => _items.Count;
        public T this[int index] => _items[index];
        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }
    public class ModesContainer : AreaList<ModeContainer> { public ModesContainer(int count, Func<int, ModeContainer> create) : base(count, create) { } }
    public class PhysicalProgramsContainer : AreaList<ProgramContainer> { public PhysicalProgramsContainer(int count, Func<int, ProgramContainer> create) : base(count, create) { } }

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

    public class LogicalRamLayout : LogicalChipLayout
    {
        public LogicalRamLayout(string target) : base(target, MemTypeEnum.Ram) { }
        public void CopyFrom(LogicalRamLayout other, bool continueOnMissingRead) { if (other != null) CopyRegionsFrom(other); }
    }

    public class LogicalEepromLayout : LogicalChipLayout
    {
        public LogicalEepromLayout(string target) : base(target, MemTypeEnum.Eeprom) { }
        public FixedContainer FixedContainer { get; protected set; }
        public ModesContainer ModesContainer { get; protected set; }
        public PhysicalProgramsContainer PhysicalProgramsContainer { get; protected set; }
        internal override IEnumerable<ControlVector> ControlVectors
        {
            get
            {
                if (FixedContainer != null) yield return FixedContainer.ControlVector;
                if (ModesContainer != null) foreach (var m in ModesContainer) yield return m.ControlVector;
                if (PhysicalProgramsContainer != null) foreach (var p in PhysicalProgramsContainer) { yield return p.ControlVector; yield return p.ProgramModeVector; }
            }
        }
        public void CopyFrom(LogicalEepromLayout other, bool continueOnMissingRead)
        {
            if (other == null) return;
            CopyRegionsFrom(other);
            CopyControlFrom(other);
        }
        public void CopyControlFrom(LogicalEepromLayout other)
        {
            using (var mine = ControlVectors.GetEnumerator())
            using (var theirs = other.ControlVectors.GetEnumerator())
                while (mine.MoveNext() && theirs.MoveNext()) mine.Current.CopyFrom(theirs.Current);
        }
        public void ClearStructure() { foreach (var v in ControlVectors) v.Clear(); }
    }
}
