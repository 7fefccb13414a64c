/*
 * Combines the choice of programming channel, group detection and the start of a fitting module
 * for presenters. A caller picks a channel, checks CanStartDetection, calls StartDetection, and
 * follows the started, progress, completed and aborted events. AllGroups lists the groups,
 * SetSelectedGroup records one of them, and GetEvaluatedModuleToStart returns the FittingModule to
 * start.
 */
using System;
using System.Collections.Generic;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Group detection on the programming channels, and the fitting module it leads to.</summary>
   public interface IFittingModuleNavigator : IBaseData
   {
      IList<ProgrammingChannel> AvailableProgrammingChannels { get; }
      ProgrammingChannel SelectedProgrammingChannel { get; set; }
      Token SelectedProgrammingChannelName { get; }
      bool CanStartDetection();
      bool StartDetection();
      void CancelDetection();
      void Initialize();
      bool HasStartConflict();
      void SetStartNewFitting();
      FittingModule GetEvaluatedModuleToStart();
      List<HiGroup> AllGroups();
      void SetSelectedGroup(HiGroup group);
      /// <summary>
      /// Returns a DetectedGroup per side.
      /// </summary>
      DetectedGroup GetDisposableDetectedGroup(Side side);
      event EventHandler ProgrammingChannelConfigurationChanged;
      event EventHandler DetectionStarted;
      event EventHandler<DetectionProgressEventArgs> DetectionProgress;
      event EventHandler DetectionCompleted;
      event EventHandler DetectionAborted;
   }
}
