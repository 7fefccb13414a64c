// The view of the connection state of the instruments (a type of the views the presenters use).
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
