// The view of the feedback manager of a side: the generic view plus what the presenter asks of it.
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
	public class FeedbackManagerSideView : GenericView, IFeedbackManagerSideView
	{
		/// <summary>The threshold source choice holds the measured (first) and the predicted threshold.</summary>
		public FeedbackManagerSideView(Presenter presenter) : base(presenter) { AddItems("sel1Threshold", "LBL_THRESHOLD_MEASURED", "LBL_THRESHOLD_PREDICTED"); }
		public object AfcInfo { get { return Text; } set { Text = value?.ToString(); } }
	}
}
