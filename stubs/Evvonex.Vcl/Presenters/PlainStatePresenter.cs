// Part of the GUI framework stand-in (stands in for the framework's plain state): a state with no code
// of its own; it shows the page presenters its state machine file names.
namespace Evvonex.Gui.Presenters
{
	public class PlainStatePresenter : BaseStatePresenter
	{
		protected override void OnActivate()
		{
			base.OnActivate();
			foreach (Presenter page in Children) page.Show();
		}
	}
}
