// Stand-in for Evvonex.Vcl.Common.Dynamic.Group of the GUI framework: the template of a dynamic group: which control shows it (ISelectOne, IBool, ILabel ...), its controller kind and its items.
using System.Collections.Generic;
using Evvonex.Localization;

namespace Evvonex.Vcl.Common.Dynamic
{
	public class Group
	{
		public string Id { get; set; }
		public Token? Name { get; set; }
		public Token? Info { get; set; }
		public bool IsEnabled { get; set; } = true;
		public bool IsUndoable { get; set; } = true;
		/// <summary>The control interface that shows the group: "ISelectOne", "IBool", "ILabel", "ISelectMany".</summary>
		public string ControlInterface { get; set; }
		/// <summary>The controller kind: "SelectOneController", "SelectManyController" ...</summary>
		public string GroupTypeString { get; set; }
		/// <summary>The WinForms control kind the view uses ("RadioButton", "Label" ...); empty for the default.</summary>
		public string ViewControlType { get; set; }
		public List<Gui.Common.Dynamic.Item> Items { get; } = new List<Gui.Common.Dynamic.Item>();
	}
}
