// The view of a flow step's side information (a type of the views the presenters use).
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
	public interface IFlowStateInfo
	{
		Side Side { get; set; }
		bool CenterHorizontally { get; set; }
		bool MoveToBottom { get; set; }
	}
}
