// Stand-in for an audiogram view of the business layer (Evvonex.Bl.Clientdataeditor): the curves of
// one source and side, read from the audiograms it is given each time.
using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Bl.Office;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Bl.Clientdataeditor
{
   public class AudiogramView : IAudiogramView
   {
      private readonly Func<List<ClientRecord.Audiogram>> _audiograms;
      private readonly AudiogramSource _source;
      private readonly Side _side;

      public AudiogramView(Func<List<ClientRecord.Audiogram>> audiograms, AudiogramSource source, Side side)
      {
         _audiograms = audiograms;
         _source = source;
         _side = side;
      }

      private ClientRecord.Audiogram Find(AudiogramMeasurement type) =>
         _audiograms().FirstOrDefault(a => a.Source == _source && a.Side == _side && a.Type == type && a.Points.Count > 0);

      public bool IsObjectValid() => true;

      /// <summary>An audiogram without an air-conduction curve cannot be fitted from.</summary>
      public EAudiogramState GetState() => HasCurve(AudiogramMeasurement.AirConduction) ? EAudiogramState.Valid : EAudiogramState.Invalid;

      public bool HasCurve(AudiogramMeasurement type) => Find(type) != null;

      public ICurve GetCurve(AudiogramMeasurement type) => new Curve(Find(type)?.Points ?? new List<ClientRecord.Point>());

      public void Dispose()
      {
      }
   }
}
