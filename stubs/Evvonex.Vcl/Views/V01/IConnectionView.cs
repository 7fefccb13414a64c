// Stand-in for the typed view of the GUI framework's connection presenter (Evvonex.Gui.Views.V01.Types.IConnectionView): the state of the communication and the batteries.
using System;
using System.Collections.Generic;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Views.V01.Types
{
	public interface IConnectionView
	{
		void UpdateConnectionState(CommunicationState state);
		void UpdateBatteryState(Side side, bool lowBattery, bool lowBatteryPreWarning);
	}
}
