// Stand-in for the instrument half of the business layer (connection controller, detection,
// selection, acoustic options, graph views, HI transfer, client interactive, REM fit, module
// navigator): declarations only. The working stand-in reaches the instruments through Fusion.
using System;
using System.Collections.Specialized;
using Evvonex.Common;

namespace Evvonex.Bl.Fittingmodulenavigator
{
   /// <summary>
   /// Finds which group of instruments is connected on which programming channel, and so which
   /// fitting module (by its id: None, Client, Dsl, EasyFit, Prefitting, BlockModuleWithInvalidData) to start.
   /// </summary>
   public interface IModuleDetection : IFittingModuleNavigator
   {
      StringCollection GetAvailableProgrammingChannels(); string GetSelectedProgrammingChannel(); bool SetSelectedProgrammingChannel(string channel);
      bool CanStartDetection(); bool StartDetection(); void CancelDetection(); int GetDetectionProgress();
      void Initialize(); bool HasStartConflict(); void SetStartNewFitting(); string GetEvaluatedModuleToStart();
      StringCollection GetGroupIdList(); int GetGroupCategory(string groupId); string GetGroupType(string groupId); string GetGroupModule(string groupId);
      void SetSelectedGroup(string groupId); string GetDetectedGroupId(Side side);
      event EventHandler ProgrammingChannelConfigurationChanged; event EventHandler DetectionStarted; event EventHandler DetectionProgress;
      event EventHandler DetectionCompleted; event EventHandler DetectionAborted;
   }
}
