// The view of the dialog that deletes in-situ audiogram data; its title is the curve and the frequency: the generic view plus what the presenter asks of it;
// its choice of deletion holds the point, the curve and the audiogram, in that order, the first chosen.
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;

namespace Evvonex.Gui.Views.V01
{
	public class InSituAudiometryDeleteDialogView : GenericView, IInSituAudiometryDeleteDialogView
	{
		public InSituAudiometryDeleteDialogView(Presenter presenter) : base(presenter) { AddItems("sel1DeleteOptions", "deletePoint", "deleteCurve", "deleteAudiogram"); ((Evvonex.Vcl.Common.ISelectOne)FindControl("sel1DeleteOptions")).SelectedIndex = 0; }
		public void Configure(Token frequency, Token curveType) => Token = Evvonex.Localization.Token.Merge(curveType, " ", frequency);
	}
}
