// An instrument group the user chose (the group detection's own object) (a type of the views the presenters use).
using System;
using System.Collections.Generic;
using System.Drawing;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Views.V01.Types
{
	public class GroupSelectionEventArgs : EventArgs
	{
		public GroupSelectionEventArgs(HiGroup hiGroup) { HiGroup = hiGroup; }
		public HiGroup HiGroup { get; }
	}
}
