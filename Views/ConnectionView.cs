// The view of the connection state: a text per side.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Gui.Presenters;
using Evvonex.Gui.Views.V01.Types;
using Evvonex.Localization;
using Evvonex.Vcl.Common;
using Evvonex.Vcl.WinForms;

namespace Evvonex.Gui.Views.V01
{
	public class ConnectionView : GenericView, IConnectionView
	{
		public ConnectionView(Presenter presenter) : base(presenter) { }
		private readonly Label _state = new Label { Name = "lblConnectionState", AutoSize = true };
		/// <summary>
		/// Either update places the state label in the "State" host on first use.
		/// </summary>
		public void UpdateConnectionState(CommunicationState state) { Place(); _state.Text = state.ToString(); }
		public void UpdateBatteryState(Side side, bool lowBattery, bool lowBatteryPreWarning)
		{
			Place();
			// The side's label is looked up by the side's name in the "Battery" host and created
			// there on first use.
			var label = (Label)GetHost("Battery").Controls[side.ToString()] ?? AddLabel(side.ToString());
			// A low battery takes precedence over the pre-warning; with neither, only the side's
			// name is shown.
			label.Text = side + (lowBattery ? ": LBL_LOW_BATTERY" : lowBatteryPreWarning ? ": LBL_LOW_BATTERY_PREWARNING" : "");
		}
		private Label AddLabel(string name) { var label = new Label { Name = name, AutoSize = true }; GetHost("Battery").Controls.Add(label); return label; }
		private void Place() { if (_state.Parent == null) GetHost("State").Controls.Add(_state); }
	}
}
