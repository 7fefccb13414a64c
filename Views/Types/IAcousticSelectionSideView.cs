// The view of the acoustic options of a side (a type of the views the presenters use).
using System;
using System.Collections.Generic;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Views.V01.Types
{
	public interface IAcousticSelectionSideView
	{
		void SetInfoToken(ILabel label, Token? info);
		void SetRecommendationType(int option, Side side, AcousticRecommendationType type, bool isEditable);
		void SetRecommendationRating(int option, Side side, int state, object rating);
	}
}
