// Stand-in for Evvonex.Gui.Common.PartOfAttribute of the GUI framework: marks a presenter as part of another kind (e.g. a page presenter).
using System;

namespace Evvonex.Gui.Common
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class PartOfAttribute : Attribute
	{
		public PartOfAttribute(Type type) { Type = type; }
		public Type Type { get; }
	}
}
