// The view of the dialog that deletes in-situ audiogram data: the point (frequency) and curve it is about (a type of the views the presenters use).
using Evvonex.Localization;

namespace Evvonex.Gui.Views.V01.Types
{
	public interface IInSituAudiometryDeleteDialogView
	{
		void Configure(Token frequency, Token curveType);
	}
}
