// Stand-in for the business layer's REM data editor (Evvonex.Bl.Clientdataeditor): real-ear
// measurement data per type and side, predicted or entered for the client.
using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Bl.Office;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Bl.Clientdataeditor
{
   public class RemDataEditor : IRemDataEditor
   {
      private static readonly double[] Frequencies = { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
      private const double MinimumLevel = -20;
      private const double MaximumLevel = 60;

      private readonly ClientDataEditor _editor;

      internal RemDataEditor(ClientDataEditor editor)
      {
         _editor = editor;
      }

      private ClientRecord Client => _editor.Client;

      private static RemDataType[] Types => ((RemDataType[])Enum.GetValues(typeof(RemDataType))).Distinct().ToArray();

      private static ERemCondition[] Conditions => (ERemCondition[])Enum.GetValues(typeof(ERemCondition));

      /// <summary>The stored curve of a type, side and source; made on first use when asked to.</summary>
      private ClientRecord.RemCurve Find(RemDataType type, Side side, RemDataSource source, bool create)
      {
         var curve = Client.RemCurves.FirstOrDefault(c => c.Type == type && c.Side == side && c.Source == source);
         if (curve == null && create)
         {
            Client.RemCurves.Add(curve = new ClientRecord.RemCurve { Type = type, Side = side, Source = source, Condition = Conditions[0] });
         }
         return curve;
      }

      public int GetAvailableRemDataCount() => Types.Length;
      public RemDataType GetAvailableRemData(int index) => Types[index];

      /// <summary>Office REM data come from a measuring module of the office system, which this stand-in has none of.</summary>
      public bool CanImportOfficeRemData(RemDataType type) => false;
      public bool ImportOfficeRemData(RemDataType type) => false;
      public bool HaveOfficeRemDataBeenImported() => false;
      public bool HaveOfficeRemDataSinceLastSession() => false;

      /// <summary>Every entered level lies within the measurable range.</summary>
      public bool AreRemDataValid() =>
         Client.RemCurves.Where(c => c.Source == RemDataSource.ClientSpecific).SelectMany(c => c.Points).All(p => p.Level >= MinimumLevel && p.Level <= MaximumLevel);

      public int GetEditableFrequencyCount() => Frequencies.Length;
      public double GetEditableFrequency(int index) => Frequencies[index];
      public double GetMinimumLevel() => MinimumLevel;
      public double GetMaximumLevel() => MaximumLevel;
      public double GetLevelRangeMin() => MinimumLevel - 10;
      public double GetLevelRangeMax() => MaximumLevel + 10;

      public int GetAvailableMeasurementConditionCount(RemDataType type) => Conditions.Length;
      public ERemCondition GetAvailableMeasurementCondition(RemDataType type, int index) => Conditions[index];

      public ERemCondition GetMeasurementCondition(RemDataType type, Side side) => Find(type, side, RemDataSource.ClientSpecific, false)?.Condition ?? Conditions[0];

      public bool SetMeasurementCondition(RemDataType type, Side side, ERemCondition condition)
      {
         Find(type, side, RemDataSource.ClientSpecific, true).Condition = condition;
         RemConditionChanged?.Invoke(this, EventArgs.Empty);
         return true;
      }

      public ERemCondition GetPredictedMeasurementCondition(RemDataType type, Side side) => Find(type, side, RemDataSource.Predicted, false)?.Condition ?? Conditions[0];

      public DateTime GetClientSpecificRemDataModificationDate(RemDataType type, Side side) => Find(type, side, RemDataSource.ClientSpecific, false)?.Date ?? DateTime.MinValue;

      /// <summary>The source the fitting uses: the client's own data once there are any.</summary>
      public RemDataSource GetRemDataSource(RemDataType type, Side side) =>
         Client.RemCurves.Any(c => c.Type == type && c.Side == side && c.Source == RemDataSource.ClientSpecific && c.Points.Count > 0)
            && !_predictedChosen.Contains(Tuple.Create(type, side)) ? RemDataSource.ClientSpecific : RemDataSource.Predicted;

      private readonly HashSet<Tuple<RemDataType, Side>> _predictedChosen = new HashSet<Tuple<RemDataType, Side>>();

      public bool SetRemDataSource(RemDataType type, Side side, RemDataSource source)
      {
         if (source == RemDataSource.Predicted)
         {
            _predictedChosen.Add(Tuple.Create(type, side));
         }
         else
         {
            _predictedChosen.Remove(Tuple.Create(type, side));
         }
         RemDataSourceChanged?.Invoke(this, EventArgs.Empty);
         return true;
      }

      public ICurve GetRemData(RemDataType type, Side side, ERemDataSource source) =>
         GetRemData(type, side, source == ERemDataSource.Predicted ? RemDataSource.Predicted : RemDataSource.ClientSpecific);

      /// <summary>The average adult ear at the editable frequencies (dB): its real-ear to coupler difference and its open-ear
      /// gain, the real-ear unaided gain (UG).</summary>
      private static readonly double[] AverageCouplerDifference = { 3, 5, 6, 7, 8, 9, 11, 13, 15, 16 };
      private static readonly double[] AverageUnaidedGain = { 0, 1, 2, 3, 5, 12, 15, 13, 6, 3 };

      /// <summary>Predicted data are the average adult ear's, for every editable frequency, as long as none are stored.</summary>
      public ICurve GetRemData(RemDataType type, Side side, RemDataSource source) =>
         new Curve(Find(type, side, source, false)?.Points ?? (source == RemDataSource.Predicted
            ? Frequencies.Select((f, i) => new ClientRecord.Point { Frequency = f, Level = (type == RemDataType.UG ? AverageUnaidedGain : AverageCouplerDifference)[i] }).ToList()
            : new List<ClientRecord.Point>()));

      public bool SetClientSpecificRemDataLevel(RemDataType type, Side side, double frequency, double level)
      {
         if (!Frequencies.Contains(frequency) || level < MinimumLevel || level > MaximumLevel)
         {
            return false;
         }
         var curve = Find(type, side, RemDataSource.ClientSpecific, true);
         curve.Points.RemoveAll(p => p.Frequency == frequency);
         curve.Points.Add(new ClientRecord.Point { Frequency = frequency, Level = level });
         curve.Date = DateTime.Now;
         RemDataChanged?.Invoke(this, EventArgs.Empty);
         return true;
      }

      public bool DeleteClientSpecificRemDataLevel(RemDataType type, Side side, double frequency)
      {
         var curve = Find(type, side, RemDataSource.ClientSpecific, false);
         if (curve == null || curve.Points.RemoveAll(p => p.Frequency == frequency) == 0)
         {
            return false;
         }
         curve.Date = DateTime.Now;
         RemDataChanged?.Invoke(this, EventArgs.Empty);
         return true;
      }

      /// <summary>Entered data change a calculated fitting, so then they ask for a decision.</summary>
      public ERemDataEditingConsequence GetConsequence() =>
         _editor.Session.GetState() == Sessionmanager.ESessionState.ESessionState_SessionLoaded ? ERemDataEditingConsequence.RequestResolution : ERemDataEditingConsequence.None;

      public bool ApplyResolution(ERemDataEditingResolution resolution) => true;

      public bool ApplyResolution(RemDataEditingResolution resolution) => true;

      public event EventHandler RemDataChanged;
      public event EventHandler RemDataSourceChanged;
      public event EventHandler RemConditionChanged;
      public event EventHandler RemDataValidityChanged;
      public event EventHandler CanImportOfficeRemDataChanged;

      public void Dispose()
      {
      }
   }
}
