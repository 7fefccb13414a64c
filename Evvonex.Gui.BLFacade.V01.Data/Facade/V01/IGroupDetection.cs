/*
 * Runs group detection on a programming channel and starts the fitting module that suits the
 * groups found, reporting progress through events. Unlike IFittingModuleNavigator, it also raises
 * ResolveConflict and delivers completion through DetectionCompleteEventArgs. It is IDisposable,
 * so its owner ends its use with Dispose.
 */
using System;
using System.Collections.Generic;
using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>The detection of the instrument groups on a programming channel, and the start of the fitting module that suits them.</summary>
   public interface IGroupDetection : IDisposable
   {
      event EventHandler DetectionStarted;
      event EventHandler<DetectionProgressEventArgs> DetectionProgress;
      event EventHandler<DetectionCompleteEventArgs> DetectionCompleted;
      event EventHandler DetectionAborted;
      event EventHandler<ResolveConflictEventArgs> ResolveConflict;
      bool DetectionIsInProgress { get; }
      IList<ProgrammingChannel> AvailableProgrammingChannels { get; }
      ProgrammingChannel SelectedProgrammingChannel { get; set; }
      Token SelectedProgrammingChannelName { get; }
      FittingModule FittingModule { get; }
      List<HiGroup> Groups { get; }
      bool ShowTooltips { get; set; }
      /// <summary>
      /// ShowTooltips and UseEasyFit are plain settable options.
      /// </summary>
      bool UseEasyFit { get; set; }
      bool StartDetection();
      void CancelDetection();
      bool StartFittingModule();
      void SetSelectedGroup(HiGroup group);
   }
}
