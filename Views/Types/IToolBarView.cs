// The toolbar's view (a type of the views the presenters use).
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
	public interface IToolBarView
	{
		bool Enabled { get; set; }
		bool Visible { get; set; }
		void SetCurrentState(string stateId);
	}
}
