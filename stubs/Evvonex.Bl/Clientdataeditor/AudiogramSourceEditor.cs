// Stand-in for the business layer's audiogram source editor (Evvonex.Bl.Clientdataeditor): which
// audiogram the fitting uses (the session's, the office's, the in-situ one) and its transducers.
using System;
using System.Linq;
using Evvonex.Audiology;
using Evvonex.Basetype;
using Evvonex.Bl.Office;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Bl.Clientdataeditor
{
   public class AudiogramSourceEditor : IAudiogramSourceEditor
   {
      private readonly ClientDataEditor _editor;

      internal AudiogramSourceEditor(ClientDataEditor editor)
      {
         _editor = editor;
         _editor.OfficeAudiometryChanged += Editor_AudiometryChanged;
         _editor.InSituAudiometryChanged += Editor_AudiometryChanged;
      }

      private ClientRecord Client => _editor.Client;

      public AudiogramSource GetCurrentAudiogramSource() => Client.CurrentAudiogramSource;

      /// <summary>Only a source that holds an audiogram can be used.</summary>
      public bool SetCurrentAudiogramSource(AudiogramSource source)
      {
         if (!HasAudiogram(source, Side.Left) && !HasAudiogram(source, Side.Right))
         {
            return false;
         }
         Client.CurrentAudiogramSource = source;
         AudiogramSourceChanged?.Invoke(this, EventArgs.Empty);
         return true;
      }

      public bool HasAudiogram(AudiogramSource source, ESide side) => HasAudiogram(source, side == ESide.ESideLeft ? Side.Left : Side.Right);

      /// <summary>The session's own audiogram is there for both ears, empty until points are entered; another source once it holds points.</summary>
      public bool HasAudiogram(AudiogramSource source, Side side) => source == AudiogramSource.BaseData || !IsAudiogramEmpty(source, side);

      public bool IsAudiogramEmpty(AudiogramSource source, Side side) => !Client.Audiograms.Any(a => a.Source == source && a.Side == side && a.Points.Count > 0);

      public DateTime GetDateOfCreation(AudiogramSource source)
      {
         var dates = Client.Audiograms.Where(a => a.Source == source && a.Points.Count > 0).Select(a => a.Date).ToList();
         return dates.Count == 0 ? DateTime.MinValue : dates.Max();
      }

      public bool IsNewOfficeAudiogramAvailable() => GetDateOfCreationOfNewestOfficeAudiogram() > GetDateOfCreation(AudiogramSource.BaseData);

      public DateTime GetDateOfCreationOfNewestOfficeAudiogram() => GetDateOfCreation(AudiogramSource.Office);

      /// <summary>The office audiogram becomes the session's.</summary>
      public bool ImportNewestOfficeAudiogram()
      {
         if (!IsNewOfficeAudiogramAvailable())
         {
            return false;
         }
         Client.Audiograms.RemoveAll(a => a.Source == AudiogramSource.BaseData);
         foreach (var audiogram in Client.Audiograms.Where(a => a.Source == AudiogramSource.Office).ToList())
         {
            Client.Audiograms.Add(new ClientRecord.Audiogram { Source = AudiogramSource.BaseData, Side = audiogram.Side, Type = audiogram.Type, Date = audiogram.Date, Points = audiogram.Points.ToList() });
         }
         AvailableAudiogramSourcesChanged?.Invoke(this, EventArgs.Empty);
         return true;
      }

      /// <summary>An in-situ audiogram is measured through the instrument itself, with no other transducer.</summary>
      private static EMeasurementTransducer[] Transducers(AudiogramSource source) =>
         source == AudiogramSource.InSitu ? new EMeasurementTransducer[0] : (EMeasurementTransducer[])Enum.GetValues(typeof(EMeasurementTransducer));

      public int GetAvailableMeasurementTransducerCount(AudiogramSource source) => Transducers(source).Length;

      public EMeasurementTransducer GetAvailableMeasurementTransducer(AudiogramSource source, int index) => Transducers(source)[index];

      public EMeasurementTransducer GetMeasurementTransducer(AudiogramSource source) =>
         Client.Transducers.FirstOrDefault(t => t.Source == source)?.Value ?? Transducers(source).FirstOrDefault();

      /// <summary>Sets the transducer an audiogram was measured with; only a change is announced.</summary>
      public void SetMeasurementTransducer(AudiogramSource source, EMeasurementTransducer value)
      {
         if (Client.Transducers.Any(t => t.Source == source && t.Value.Equals(value))) return;
         Client.Transducers.RemoveAll(t => t.Source == source);
         Client.Transducers.Add(new ClientRecord.Transducer { Source = source, Value = value });
         MeasurementTransducerChanged?.Invoke(this, EventArgs.Empty);
      }

      /// <summary>A changed audiogram needs a decision only once a fitting was calculated from it.</summary>
      public EAudiometryDataEditingConsequence GetConsequence() =>
         _editor.Session.GetState() == Sessionmanager.ESessionState.ESessionState_SessionLoaded
            ? EAudiometryDataEditingConsequence.ResolutionRequestedTakeCurrentAudiogram
            : EAudiometryDataEditingConsequence.Nothing;

      public bool ApplyResolution(EAudiometryDataEditingResolution resolution) =>
         resolution == EAudiometryDataEditingResolution.TakeCurrentAudiogram || ImportNewestOfficeAudiogram();

      public bool ApplyResolution(AudiometryDataEditingResolution resolution) =>
         resolution == AudiometryDataEditingResolution.ApplyInstantly && ApplyResolution(EAudiometryDataEditingResolution.TakeCurrentAudiogram);

      private void Editor_AudiometryChanged(object sender, EventArgs e) => AvailableAudiogramSourcesChanged?.Invoke(this, EventArgs.Empty);

      public event EventHandler AudiogramSourceChanged;
      public event EventHandler AvailableAudiogramSourcesChanged;
      public event EventHandler MeasurementTransducerChanged;

      public void Dispose()
      {
         _editor.OfficeAudiometryChanged -= Editor_AudiometryChanged;
         _editor.InSituAudiometryChanged -= Editor_AudiometryChanged;
      }
   }
}
