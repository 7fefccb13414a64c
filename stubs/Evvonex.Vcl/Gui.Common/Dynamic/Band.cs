// Stand-in for Evvonex.Gui.Common.Dynamic.Band of the GUI framework: a row of dynamic controls, one per group, made from a band of the business layer.
using System.Collections.Generic;
using Evvonex.Localization;

namespace Evvonex.Gui.Common.Dynamic
{
	public abstract class Band
	{
		protected Band(IBand blBand) { BLBand = blBand; Id = blBand?.Id; Name = blBand?.Name; }
		public IBand BLBand { get; }
		public string Id { get; }
		public Token? Name { get; }
		/// <summary>The key of the band set the band belongs to.</summary>
		public object OwnerKey { get; internal set; }
		public List<Group> Groups { get; } = new List<Group>();

		protected void AddGroup(Group group)
		{
			group.Band = this;
			Groups.Add(group);
		}
	}
}
