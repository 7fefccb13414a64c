using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of RemFitFlowInformation, as the presenters read it.</summary>
   public interface IRemFitFlowInformation : IFlowInformation
   {
      Token? Title { get; }
      List<ISingleGroupBand> DecisionList { get; }
      string HelpFileNamePart { get; }
   }
}
