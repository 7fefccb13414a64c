// The view of an instrument's picture and state (a type of the views the presenters use).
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
