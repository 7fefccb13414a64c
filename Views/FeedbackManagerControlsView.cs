// The view of the feedback manager's controls: the generic view plus what the presenter asks of it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.WinForms;

namespace Evvonex.Gui.Views.V01
{
	public class FeedbackManagerControlsView : GenericView, IFeedbackManagerControlsView
	{
		public FeedbackManagerControlsView(Presenter presenter) : base(presenter) { }
		public Sides CalculatedSides { get; private set; }
		public void TriggerGraphCalculation(Sides sides) { CalculatedSides = sides; PerformLayout(); }
	}
}
