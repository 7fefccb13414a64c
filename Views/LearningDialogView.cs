// The view of the learning dialog: the generic view whose choice of sides holds both, right and left, in that order;
// that choice stands for the side radio buttons (rdbBoth, rdbRight, rdbLeft), which are not shown apart from it.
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
		}
	}
}
