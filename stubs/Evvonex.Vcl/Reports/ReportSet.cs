// Stand-in for Evvonex.Gui.Reports.V01.ReportSet of the report library: the reports offered for an instrument family (or for prefitting), in named groups.
using System.Collections.Generic;

namespace Evvonex.Gui.Reports.V01
{
	public class ReportSet
	{
		public class Item
		{
			/// <summary>The name of the report.</summary>
			public string Report { get; set; }
			/// <summary>Whether the report is ticked when offered.</summary>
			public bool Checked { get; set; }
		}

		public class ItemGroup
		{
			public List<Item> Items { get; } = new List<Item>();
		}

		public string Name { get; set; }
		public Dictionary<string, ItemGroup> ItemGroupsByName { get; } = new Dictionary<string, ItemGroup>();
	}
}
