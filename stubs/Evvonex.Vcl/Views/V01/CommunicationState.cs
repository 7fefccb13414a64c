// Stand-in for Evvonex.Gui.Views.V01.Types.CommunicationState of the GUI framework: the state of the communication with the instruments as the connection view shows it, by the same names as the facade's state it is converted from.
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
	public enum CommunicationState { Unknown, Idle, Reading, Writing, Suspended }
}
