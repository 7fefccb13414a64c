// The view of the learning dialog: the generic view whose choice of sides holds both, right and left, in that order;
// that choice stands for the side radio buttons (rdbBoth, rdbRight, rdbLeft), which are not shown apart from it.
// Each side's frame (gpxChartRight, gpxChartLeft) holds that side's chart and the reason it has none.
using System.Windows.Forms;
using Evvonex.Gui.Presenters;

namespace Evvonex.Gui.Views.V01
{
	public class LearningDialogView : GenericView
	{
		public LearningDialogView(Presenter presenter) : base(presenter)
		{
			AddItems("socSides", "rdbBoth", "rdbRight", "rdbLeft");
			foreach (string side in new[] { "rdbBoth", "rdbRight", "rdbLeft" }) ((Control)FindControl(side)).Visible = false;
			foreach (string side in new[] { "Right", "Left" })
			{
				var frame = (GroupBox)FindControl("gpxChart" + side);
				var inside = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
				inside.Controls.Add((Control)FindControl("chart" + side));
				inside.Controls.Add((Control)FindControl("lblNoDataAvailable" + side));
				frame.AutoSize = true;
				frame.AutoSizeMode = AutoSizeMode.GrowAndShrink;
				frame.Controls.Add(inside);
				inside.Location = frame.DisplayRectangle.Location;
			}
		}
	}
}
