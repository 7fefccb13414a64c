/*
 * Starts instrument detection on a programming channel. It reports the sides found and their
 * status, and gives the detection flow controller and the transfer result.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of DetectionData, as the presenters read it.</summary>
   public interface IDetectionData : IBaseData
   {
      bool Start(ProgrammingChannel programmingChannel);
      Sides AvailableSides { get; }
      string Status { get; }
      string StatusInformation { get; }
      /// <summary>
      /// A method that creates a controller stands next to the FlowController property, which only
      /// reads one.
      /// </summary>
      IDetectionFlowController CreateFlowController();
      IDetectionFlowController FlowController { get; }
      ITransferSettingsResultInfo GetTransferResult(bool includeDetails);
   }
}
