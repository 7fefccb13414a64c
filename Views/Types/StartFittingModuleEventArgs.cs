// The fitting module the user asked to start (a type of the views the presenters use).
using System;
using System.Collections.Generic;
using System.Drawing;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.Views;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

using Evvonex.Gui.BLFacade.V01;

namespace Evvonex.Gui.Views.V01.Types
{
	public class StartFittingModuleEventArgs : EventArgs
	{
		public StartFittingModuleEventArgs(FittingModule fittingModule, bool handled) { FittingModule = fittingModule; Handled = handled; }
		public FittingModule FittingModule { get; }
		public bool Handled { get; set; }
	}
}
