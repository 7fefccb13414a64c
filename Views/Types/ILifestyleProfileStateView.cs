// The view of the lifestyle profile (a type of the views the presenters use).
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
	public interface ILifestyleProfileStateView
	{
		void Configure(params object[] arguments);
		void UpdatePictureListItem(int index, Image image, object description, object note);
	}
}
