// The view of the learning dialog: the generic view whose choice of sides holds both, right and left, in that order.
using Evvonex.Gui.Presenters;

namespace Evvonex.Gui.Views.V01
{
	public class LearningDialogView : GenericView
	{
		public LearningDialogView(Presenter presenter) : base(presenter)
		{
			AddItems("socSides", "rdbBoth", "rdbRight", "rdbLeft");
		}
	}
}
