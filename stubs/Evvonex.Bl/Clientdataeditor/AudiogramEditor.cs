// Stand-in for the business layer's audiogram editor (Evvonex.Bl.Clientdataeditor): edits a copy of
// the session's audiogram (or of the in-situ one), point by point at the cursor; the client data editor takes it over on apply.
using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Bl.Office;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Bl.Clientdataeditor
{
   public class AudiogramEditor : IAudiogramEditor
   {
      private readonly AudiogramSource _source;
      private readonly List<ClientRecord.Audiogram> _audiograms;
      private readonly Cursor _cursor = new Cursor();
      private Side _activeSide = Side.Right;
      private AudiogramMeasurement _activeCurveType = AudiogramMeasurement.AirConduction;
      private bool _valid = true;

      protected internal AudiogramEditor(ClientDataEditor editor, AudiogramSource source = AudiogramSource.BaseData)
      {
         _source = source;
         _audiograms = editor.Client.Audiograms.Where(a => a.Source == source)
                             .Select(a => new ClientRecord.Audiogram { Source = a.Source, Side = a.Side, Type = a.Type, Date = a.Date, Points = a.Points.Select(p => new ClientRecord.Point { Frequency = p.Frequency, Level = p.Level }).ToList() })
                             .ToList();
      }

      /// <summary>The edited curves become the session's and the office's audiogram, or the in-situ one.</summary>
      internal void CopyTo(ClientRecord client)
      {
         var sources = _source == AudiogramSource.BaseData ? new[] { AudiogramSource.BaseData, AudiogramSource.Office } : new[] { _source };
         client.Audiograms.RemoveAll(a => sources.Contains(a.Source));
         foreach (var audiogram in _audiograms.Where(a => a.Points.Count > 0))
         {
            foreach (var source in sources)
            {
               client.Audiograms.Add(new ClientRecord.Audiogram { Source = source, Side = audiogram.Side, Type = audiogram.Type, Date = DateTime.Now, Points = audiogram.Points.ToList() });
            }
         }
         _valid = false;
         _cursor.Invalidate();
      }

      public bool IsObjectValid() => _valid;

      public void OnEditorShow()
      {
      }

      public virtual void OnEditorClose()
      {
      }

      public Side GetActiveSide() => _activeSide;

      public bool SetActiveSide(Side side)
      {
         if (side != Side.Left && side != Side.Right)
         {
            return false;
         }
         _activeSide = side;
         return true;
      }

      public AudiogramMeasurement GetActiveCurveType() => _activeCurveType;

      public bool SetActiveCurveType(AudiogramMeasurement type)
      {
         if (!Enum.IsDefined(typeof(AudiogramMeasurement), type))
         {
            return false;
         }
         _activeCurveType = type;
         return true;
      }

      private static AudiogramMeasurement[] CurveTypes => ((AudiogramMeasurement[])Enum.GetValues(typeof(AudiogramMeasurement))).Distinct().ToArray();

      public int GetAvailableCurveTypeCount() => CurveTypes.Length;

      public AudiogramMeasurement GetAvailableCurveType(int index) => CurveTypes[index];

      public IAudiogramView GetAudiogramView(Side side) => new AudiogramView(() => _audiograms, _source, side);

      public ICursor GetCursor() => _cursor;

      private ClientRecord.Audiogram ActiveCurve(bool create)
      {
         var curve = _audiograms.FirstOrDefault(a => a.Side == _activeSide && a.Type == _activeCurveType);
         if (curve == null && create)
         {
            _audiograms.Add(curve = new ClientRecord.Audiogram { Source = _source, Side = _activeSide, Type = _activeCurveType, Date = DateTime.Now });
         }
         return curve;
      }

      private ClientRecord.Point PointAtCursor => ActiveCurve(false)?.Points.FirstOrDefault(p => p.Frequency == _cursor.GetCursorFrequency());

      /// <summary>Puts the cursor's point into the active curve, in place of one at the same frequency.</summary>
      public void SavePoint()
      {
         var curve = ActiveCurve(true);
         curve.Points.RemoveAll(p => p.Frequency == _cursor.GetCursorFrequency());
         curve.Points.Add(new ClientRecord.Point { Frequency = _cursor.GetCursorFrequency(), Level = _cursor.GetCursorLevel() });
         curve.Date = DateTime.Now;
      }

      public bool CanDeleteActivePoint() => PointAtCursor != null;

      public bool DeleteActivePoint() => CanDeleteActivePoint() && ActiveCurve(false).Points.Remove(PointAtCursor);

      public bool CanDeleteActiveCurve() => ActiveCurve(false)?.Points.Count > 0;

      public bool DeleteActiveCurve() => CanDeleteActiveCurve() && _audiograms.Remove(ActiveCurve(false));

      public bool CanDeleteAudiogramActiveSide() => _audiograms.Any(a => a.Side == _activeSide && a.Points.Count > 0);

      public bool DeleteAudiogramActiveSide() => CanDeleteAudiogramActiveSide() && _audiograms.RemoveAll(a => a.Side == _activeSide) > 0;

      public bool CanCopyActiveCurve(Side source, Side destination) =>
         source != destination && _audiograms.Any(a => a.Side == source && a.Type == _activeCurveType && a.Points.Count > 0);

      public void CopyActiveCurve(Side source, Side destination)
      {
         if (!CanCopyActiveCurve(source, destination))
         {
            return;
         }
         var from = _audiograms.First(a => a.Side == source && a.Type == _activeCurveType);
         _audiograms.RemoveAll(a => a.Side == destination && a.Type == _activeCurveType);
         _audiograms.Add(new ClientRecord.Audiogram { Source = _source, Side = destination, Type = _activeCurveType, Date = DateTime.Now, Points = from.Points.Select(p => new ClientRecord.Point { Frequency = p.Frequency, Level = p.Level }).ToList() });
      }

      /// <summary>Every side with curves needs a threshold: an air-conduction curve or the in-situ one measured through the instrument.</summary>
      public bool IsAudiogramValid() =>
         _audiograms.Where(a => a.Points.Count > 0).Select(a => a.Side).Distinct()
                    .All(side => _audiograms.Any(a => a.Side == side && (a.Type == AudiogramMeasurement.AirConduction || a.Type == AudiogramMeasurement.EarReceiverLevelThreshold) && a.Points.Count > 0));

      public void Dispose()
      {
         _valid = false;
      }
   }
}
