// The view of the family selection with group detection (a type of the views the presenters use).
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
	public interface IFamilySelectionPageView
	{
		/// <summary>
		/// Nullable, so the view can hold no selected channel.
		/// </summary>
		ProgrammingChannel? SelectedProgramingChannel { get; set; }
		event EventHandler DetectClicked;
		event EventHandler CancelDetection;
		event EventHandler<GroupSelectionEventArgs> HiGroupSelectionChanged;
		event EventHandler<GroupSelectionEventArgs> HiOtherSelectionChanged;
		event EventHandler<VisibleEventArgs> InfoSelectionChanged;
		event EventHandler<SelectedEventArgs> UseEasyFitChanged;
		event EventHandler<StartFittingModuleEventArgs> StartFittingModule;
		/// <summary>
		/// Receives the presenter's state for the detect button: whether a channel can be chosen,
		/// and the channel's name.
		/// </summary>
		void UpdateDetectButton(bool canChooseChannel, Token channelName);
		/// <summary>
		/// The GroupDetection_ members have the (sender, EventArgs) handler shape, so they can be
		/// subscribed directly to EventHandler events.
		/// </summary>
		void GroupDetection_DetectionStarted(object sender, EventArgs e);
		void GroupDetection_DetectionProgress(object sender, EventArgs e);
		void GroupDetection_DetectionCompleted(object sender, EventArgs e);
		void GroupDetection_DetectionAborted(object sender, EventArgs e);
		void GroupDetection_ResolveConflict(object sender, EventArgs e);
	}
}
