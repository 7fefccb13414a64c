// Stand-in for Evvonex.Gui.Common.Dynamic.Group of the GUI framework: a dynamic group as shown: its template's settings and the control that shows it.
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Common.Dynamic
{
	public class Group : Vcl.Common.Dynamic.Group
	{
		public Group() { }

		/// <summary>A group from a template, for one group of the business layer.</summary>
		public Group(Vcl.Common.Dynamic.Group template, IGroup blGroup)
		{
			Id = blGroup?.Id ?? template?.Id;
			Name = blGroup != null ? blGroup.Name : template?.Name;
			Info = blGroup != null ? blGroup.Info : template?.Info;
			IsEnabled = blGroup?.IsEnabled ?? true;
			IsUndoable = template?.IsUndoable ?? true;
			ControlInterface = template?.ControlInterface;
			GroupTypeString = template?.GroupTypeString;
			ViewControlType = template?.ViewControlType;
			BLGroup = blGroup;
			if (blGroup != null)
				foreach (IItem item in blGroup.Items) Items.Add(new Item(item.Id, item.Name, item.Id));
			else if (template != null)
				Items.AddRange(template.Items);
		}

		public IGroup BLGroup { get; private set; }

		/// <summary>Takes the business-layer group and state of a group made anew for the same band.</summary>
		internal void RefreshFrom(Group fresh)
		{
			BLGroup = fresh.BLGroup;
			Name = fresh.Name;
			IsEnabled = fresh.IsEnabled;
		}
		public Band Band { get; internal set; }
		/// <summary>The control that shows the group, once made.</summary>
		public IControl Control { get; internal set; }
	}
}
