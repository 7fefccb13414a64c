// The view of the volume-control page of data logging (a type of the views the presenters use).
using System;
using System.Collections.Generic;
using System.Drawing;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Views.V01.Types
{
	public interface IDataLoggingVCAdjustPageView
	{
		Token? MoreButtonsTooltip { get; set; }
		bool MoreButtonsVisible { get; set; }
	}
}
