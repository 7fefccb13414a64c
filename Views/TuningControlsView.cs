// The view of the tuning buttons: the generic view plus what the presenter asks of it.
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
	public class TuningControlsView : GenericView, ITuningControls
	{
		public TuningControlsView(Presenter presenter) : base(presenter) { }
		private readonly ToolTip _toolTip = new ToolTip();
		/// <summary>Puts the tool tips on the increase and decrease buttons of the side.</summary>
		public void AttachToolTips(Token increase, Token decrease, Side side)
		{
			foreach (Control button in Controls.Find("btnUp" + side, true)) _toolTip.SetToolTip(button, increase.Text);
			foreach (Control button in Controls.Find("btnDown" + side, true)) _toolTip.SetToolTip(button, decrease.Text);
		}
	}
}
