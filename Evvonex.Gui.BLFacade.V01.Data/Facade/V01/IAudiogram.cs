using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>The audiogram of one source and side.</summary>
   public interface IAudiogram
   {
      IAudiogramData Data { get; }
      event EventHandler NodeChanged;
   }
}
