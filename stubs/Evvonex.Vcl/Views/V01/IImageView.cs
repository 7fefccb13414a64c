// Stand-in for the typed view of the GUI framework's image presenter (Evvonex.Gui.Views.V01.Types.IImageView): the picture of one side's instrument with its state.
using System;
using System.Collections.Generic;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Views.V01.Types
{
	public interface IImageView
	{
		void UpdateImage(string imagePath, bool isSideAvailable, bool isConnected, bool passwordAvailable, Side side);
	}
}
