using System.Linq;
using Evvonex.Bl.Fitting.Graphviewprovider;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Localization;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>
   /// A response graph of one side: the business-layer graph view from the session, the
   /// detection or the selection (by provider type), or of a slot.
   /// </summary>
   internal class ResponseGraphData : BaseData, IResponseGraphData
   {
      private IGraphView _blGraphView;
      private readonly SessionNode _session;

      internal ResponseGraphData(SessionNode session, GraphViewProviderType providerType, Side side, string graphType) : base(session)
      {
         _session = session;
         SlotId = SlotIdRaw = SlotId.None;
         Side = side;
         GraphType = graphType;
         IGraphViewProviderDataInternal provider;
         switch (providerType)
         {
            case GraphViewProviderType.Detection:
               provider = (IGraphViewProviderDataInternal)session.Detection.Data;
               break;
            case GraphViewProviderType.Selection:
               provider = (IGraphViewProviderDataInternal)session.Selection.Data;
               break;
            default:
               provider = SessionData;
               break;
         }
         _blGraphView = provider.GetDisposableBlGraphView(graphType, side, null);
      }

      internal ResponseGraphData(SessionNode session, SlotId slotId, Side side, string graphType) : base(session)
      {
         _session = session;
         SlotId = SlotIdRaw = slotId;
         Side = side;
         GraphType = graphType;
         var slotsData = (SlotsData)session.Fitting.Slots.Data;
         _blGraphView = ((IGraphViewProviderDataInternal)SessionData).GetDisposableBlGraphView(graphType, side, slotsData.GetSlotName(slotId));
      }

      public Side Side { get; }
      public string GraphType { get; }
      public bool IsAvailable => _blGraphView != null;
      internal IGraphView BlGraphView => _blGraphView;

      /// <summary>The slot of a slot's graph (None for the others); a telecoil slot is kept as it is.</summary>
      public SlotId SlotId { get; }
      public SlotId SlotIdRaw { get; }

      public ResponseType ResponseType => RuntimePreferences.GraphResponseType;

      /// <summary>The level range of the graph: gains, output levels or hearing levels by the response type.</summary>
      public double YRangeMin => IsOutput ? 40 : -10;
      public double YRangeMax => IsOutput ? 140 : IsHearingLevel ? 120 : 70;

      private bool IsOutput => ResponseType == ResponseType.InSituSPL || ResponseType == ResponseType.TwoCcSPL || ResponseType == ResponseType.InputResponse;
      private bool IsHearingLevel => ResponseType == ResponseType.AudiogramDbHl || ResponseType == ResponseType.AudiogramDbSpl || ResponseType == ResponseType.AudiogramDbSpl90;

      public CurveData GetCurve(BLCurveType type) => GetCurve(type, 65);

      /// <summary>A curve of the business layer's graph view; empty when it has none of this type.</summary>
      public CurveData GetCurve(BLCurveType type, int inputLevel)
      {
         if (_blGraphView == null)
         {
            return CurveData.Empty;
         }
         using (var curve = _blGraphView.GetCurve(type.ToString(), inputLevel))
         {
            return Convert.Curve(curve);
         }
      }

      public CurveData GetResponseCurve(int inputLevel) => GetCurve(BLCurveType.Response, inputLevel);
      public CurveData GetTargetCurve(int inputLevel) => GetCurve(BLCurveType.Target, inputLevel);
      public CurveData GetMpoCurve() => GetCurve(BLCurveType.Mpo);
      public CurveData GetCriticalGainCurve() => GetCurve(BLCurveType.CriticalGain);
      public CurveData GetMaximumCriticalGainCurve() => GetCurve(BLCurveType.MaximumCriticalGain);
      public CurveData GetPerformanceLimitCurve() => GetCurve(BLCurveType.PerformanceLimit);

      /// <summary>The client's hearing threshold and uncomfortable levels on this side, from the client's current audiogram (the in-situ
      /// one when chosen, else the office one).</summary>
      public CurveData GetHtlCurve() => Audiogram(AudiogramMeasurement.AirConduction);
      public CurveData GetHtlPoints() => Audiogram(AudiogramMeasurement.AirConduction);
      public CurveData GetUclCurve() => Audiogram(AudiogramMeasurement.UncomfortableLevel);
      public CurveData GetUclPoints() => Audiogram(AudiogramMeasurement.UncomfortableLevel);

      private CurveData Audiogram(AudiogramMeasurement measurement) => _session.Client.Audiometry.Views[_session.Client.Audiometry.Data.GetCurrentAudiogramSource() == AudiogramSource.InSitu ? AudiogramSource.InSitu : AudiogramSource.Office][Side].Data.GetCurve(measurement);

      /// <summary>The frequency compression's destination (Hz) and intensity of this side, from their controls when the feature has them.</summary>
      public double? GetFrequencyCompressionDestination(IDynamicData frequencyCompression) => Selected(frequencyCompression, "FrequencyCompressionDestination");
      public double? GetFrequencyCompressionIntensity(IDynamicData frequencyCompression) => Selected(frequencyCompression, "FrequencyCompressionIntensity");

      private double? Selected(IDynamicData data, string id)
      {
         if (data == null || !data.Has(id) || data[id][Side] == null)
         {
            return null;
         }
         return double.TryParse(data[id][Side].SelectedItemId, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double value) ? value : (double?)null;
      }

      /// <summary>No telephone program tells of the other ear here.</summary>
      public Token? NonTelephoneEarInformation => null;

      /// <summary>Whether the instrument of the other ear is silenced.</summary>
      public bool NonTelephoneEarIsMuted
      {
         get
         {
            Side other = Side == Side.Left ? Side.Right : Side.Left;
            return _session.AvailableSides.Contains(other) && _session[other].Instrument.Effects.Mute.StateIs(MuteState.Silenced);
         }
      }

      public Token? ResponseCurveInputSourceInformation => null;

      /// <summary>The curves are read from the business layer each time, so nothing is kept to clear.</summary>
      public void ClearCache()
      {
      }

      protected override void DoDisposeManagedResources()
      {
         DisposeSafely(ref _blGraphView);
         base.DoDisposeManagedResources();
      }
   }
}
