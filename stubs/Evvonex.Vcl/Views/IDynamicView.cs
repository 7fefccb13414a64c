// Stand-in for Evvonex.Gui.Views.IDynamicView of the GUI framework: a view told before and after its dynamic controls are made again.
using System;
using System.Collections.Generic;
using System.Drawing;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Views
{
	public interface IDynamicView
	{
		void BeforeRefreshingDynamicControls(object sender, object bandSetKey);
		void AfterRefreshingDynamicControls(object sender, object bandSetKey);
	}
}
