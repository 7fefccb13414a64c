// The view of the audiogram navigation: the generic view whose audiogram source choice holds the office (NOAH) and the in-situ audiogram, in that order.
using Evvonex.Gui.Presenters;

namespace Evvonex.Gui.Views.V01
{
	public class AudiogramNavigationView : GenericView
	{
		public AudiogramNavigationView(Presenter presenter) : base(presenter)
		{
			AddItems("sel1AudiogramSource", "LBL_AUDIOGRAM_NOAH", "LBL_AUDIOGRAM_INSITU");
		}
	}
}
