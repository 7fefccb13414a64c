// The view of the audiogram editor (a type of the views the presenters use).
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
	public interface IAudiogramEditorDialogView
	{
		Side ActiveSide { get; set; }
		bool IsPopUpVisible { get; set; }
		event EventHandler<MousePresenterEventArgs> MouseClick;
		event EventHandler UpdatePopUpItems;
		void Configure(params object[] arguments);
		void InitializeCurveSelection(string curve);
		void SetCopyCurveButtonsToolTip(Token toolTip);
		void SetupViewContainer();
	}
}
