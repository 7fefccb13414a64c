// The view of the in-situ audiometry (a type of the views the presenters use).
using System;
using System.Collections.Generic;
using Evvonex.AudioGraph.Common;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Vcl.Common;

namespace Evvonex.Gui.Views.V01.Types
{
	public interface IInSituAudiometryDialogView
	{
		Side ActiveSide { get; set; }
		event EventHandler<KeyPresenterEventArgs> KeyPressed;
		event EventHandler SpaceBarPressed;
		event EventHandler SpaceBarReleased;
		void Configure(params object[] arguments);
		void InitializeCurveSelection(string curve);
		void SetupViewContainer();
		void ReleaseStimulusButton();
		void IndicateTonePlaying(Side side, bool isPlaying);
	}
}
