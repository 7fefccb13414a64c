// Stand-in for Evvonex.Gui.Common.Dynamic.SidesBand of the GUI framework: a band with a group per side set of a sides band, and its side coupling.
using System.Collections.Generic;
using Evvonex.Common;

namespace Evvonex.Gui.Common.Dynamic
{
	public class SidesBand : Band
	{
		private readonly Dictionary<Group, Sides> _sides = new Dictionary<Group, Sides>();
		private readonly ISidesBand _blBand;

		public SidesBand(ISidesBand blBand, Vcl.Common.Dynamic.Group template) : base(blBand)
		{
			_blBand = blBand;
			foreach (var pair in blBand.Groups)
			{
				var group = new Group(template, pair.Value);
				_sides[group] = pair.Key;
				AddGroup(group);
			}
		}

		/// <summary>The sides the group is for.</summary>
		public Sides this[Group group] => _sides.TryGetValue(group, out Sides sides) ? sides : Sides.None;

		public bool IsBinaural => _blBand.IsBinaural;
		public bool SideCouplingEnabled => _blBand.SideCouplingEnabled;
		public bool SideCouplingChecked => _blBand.SideCouplingChecked;
	}
}
