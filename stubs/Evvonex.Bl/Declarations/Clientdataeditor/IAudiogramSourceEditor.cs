// Stand-in for the business layer's client data editor (Evvonex.Bl.Clientdataeditor): personal data,
// audiograms per source and side with their curves and cursor, REM data and the lifestyle profile.
using System;
using System.Collections.Specialized;
using Evvonex.Basetype;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Service.Componentmanager;
using Evvonex.Bl.Sessionmanager;

namespace Evvonex.Bl.Clientdataeditor
{
   public interface IAudiogramSourceEditor : IDisposable
   {
      AudiogramSource GetCurrentAudiogramSource(); bool SetCurrentAudiogramSource(AudiogramSource source);
      bool HasAudiogram(AudiogramSource source, ESide side); bool HasAudiogram(AudiogramSource source, Side side); bool IsAudiogramEmpty(AudiogramSource source, Side side); DateTime GetDateOfCreation(AudiogramSource source);
      bool IsNewOfficeAudiogramAvailable(); DateTime GetDateOfCreationOfNewestOfficeAudiogram(); bool ImportNewestOfficeAudiogram();
      int GetAvailableMeasurementTransducerCount(AudiogramSource source); Evvonex.Audiology.EMeasurementTransducer GetAvailableMeasurementTransducer(AudiogramSource source, int index);
      Evvonex.Audiology.EMeasurementTransducer GetMeasurementTransducer(AudiogramSource source); void SetMeasurementTransducer(AudiogramSource source, Evvonex.Audiology.EMeasurementTransducer value);
      EAudiometryDataEditingConsequence GetConsequence(); bool ApplyResolution(EAudiometryDataEditingResolution resolution); bool ApplyResolution(AudiometryDataEditingResolution resolution);
      event EventHandler AudiogramSourceChanged; event EventHandler AvailableAudiogramSourcesChanged; event EventHandler MeasurementTransducerChanged;
   }
}
