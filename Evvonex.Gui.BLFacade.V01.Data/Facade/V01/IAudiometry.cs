using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Client.Audiometry: the audiometry data, its editors and its audiogram views.</summary>
   public interface IAudiometry
   {
      IAudiometryData Data { get; }
      EditorsNode Editors { get; }
      AudiogramViewsNode Views { get; }
      event EventHandler NodeChanged;
   }
}
