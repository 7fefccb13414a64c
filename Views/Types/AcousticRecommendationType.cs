// How an acoustic option is recommended (a type of the views the presenters use).
using System;
using System.Collections.Generic;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Views.V01.Types
{
	public enum AcousticRecommendationType { None, Recommended, Limited }
}
