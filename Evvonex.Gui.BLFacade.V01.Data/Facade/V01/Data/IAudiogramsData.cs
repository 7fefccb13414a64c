using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of AudiogramsData, as the presenters read it.</summary>
   public interface IAudiogramsData : IBaseData
   {
      AudiogramSource Source { get; }
      bool IsAvailable { get; }
      Sides AvailableSides { get; }
      string DateOfCreation { get; }
   }
}
