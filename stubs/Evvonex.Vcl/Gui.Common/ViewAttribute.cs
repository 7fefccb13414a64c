// Stand-in for Evvonex.Gui.Common.ViewAttribute of the GUI framework: binds a presenter field to the view control of this name instead of the field's own name.
using System;

namespace Evvonex.Gui.Common
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ViewAttribute : Attribute
	{
		public ViewAttribute(string name) { Name = name; }
		public string Name { get; }
	}
}
