// The view of one program slot (a type of the views the presenters use).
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
	public interface IProgramAssignmentSlotView
	{
		string Comment { get; set; }
		bool IsExpanded { get; set; }
		event EventHandler<SelectionChangedEventArgs> HoverItemChanged;
	}
}
